/*
 * Response with no fields beyond the shared result fields.
 */
using UnityEngine;

public class APIForceDisconnectRes : APIResponse
{
}
