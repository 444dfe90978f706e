// Stand-in for VolumetricLines (an asset-store line renderer): a plain component; the game only reaches its object.
using UnityEngine;

namespace VolumetricLines
{
	public class VolumetricLineBehavior : MonoBehaviour { }
}
