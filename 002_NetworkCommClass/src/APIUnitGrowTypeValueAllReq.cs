/*
 * Request with only the base terminal, platform and token fields.
 */
using UnityEngine;

public class APIUnitGrowTypeValueAllReq : APIRequest
{
}
