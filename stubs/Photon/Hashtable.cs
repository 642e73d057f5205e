// Stand-in for ExitGames.Client.Photon.Hashtable: a Dictionary<object, object> whose indexer gives null for a
// missing key, as Photon's does.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public Hashtable() { }
		public Hashtable(int x) : base(x) { }

		public new object this[object key]
		{
			get { object value; TryGetValue(key, out value); return value; }
			set { base[key] = value; }
		}
	}
}
