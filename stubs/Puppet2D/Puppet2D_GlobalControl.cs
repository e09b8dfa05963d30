// Stands in for the Puppet2D rig's global control component; plain stand-in holding the flip flag.
using UnityEngine;

public class Puppet2D_GlobalControl : MonoBehaviour
{
	public bool flip;
}
