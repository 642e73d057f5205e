// Stand-in for PUN classic's PhotonView: an RPC whose targets include this one client runs the [PunRPC] methods of
// the view's GameObject at once; one for the others only is not run here.
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	// Set on the views of an object made by PhotonNetwork.Instantiate; other views belong to the master client.
	internal bool mine;

	public int viewID { get; set; }
	public bool isMine { get { return mine || PhotonNetwork.isMasterClient; } }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered) return;
		if (target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient) return;
		object[] withInfo = parameters.Concat(new object[] { new PhotonMessageInfo(PhotonNetwork.time) }).ToArray();
		foreach (MonoBehaviour mb in GetComponents(typeof(MonoBehaviour)))
			foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (m.Name != methodName || !m.IsDefined(typeof(PunRPC), true)) continue;
				ParameterInfo[] ps = m.GetParameters();
				object[] args = ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo) ? withInfo : parameters;
				if (ps.Length != args.Length || ps.Where((p, i) => args[i] != null && !p.ParameterType.IsInstanceOfType(args[i])).Any()) continue;
				object result = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
				if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
			}
	}
}
