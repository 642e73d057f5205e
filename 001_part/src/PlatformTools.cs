using System;
using UnityEngine;
using Extensions = UnityScript.Lang.Extensions;

[Serializable]
public class PlatformTools : MonoBehaviour
{
 	public static Vector3 FindLowerPlatform (Vector3 inPos, float inDist, int inLayer)
 	{
 		Vector3 bestPlatform = Vector3.zero;
 		Collider[] platforms = Physics.OverlapSphere (inPos, inDist, inLayer);

 		if (Extensions.get_length(platforms) > 0) {
 			for (int i = 0; i < Extensions.get_length(platforms); i++) {
 				if (platforms [i].transform.position.y < inPos.y) {
 					bestPlatform = platforms [i].transform.position;
 					break;
 				}
 			}
 		}
 		return bestPlatform;
 	}
}
