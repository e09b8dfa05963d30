/*
 * Request that carries a coin count on top of the base fields.
 */
using UnityEngine;

public class APIGainMinigameCoinReq : APIRequest
{
   public int coin;
}
