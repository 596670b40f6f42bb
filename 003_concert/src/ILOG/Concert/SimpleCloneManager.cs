using System.Collections;

namespace ILOG.Concert
{
	public class SimpleCloneManager : CloneManager
	{
		private Hashtable _map;

		public SimpleCloneManager(IModeler modeler) : base(modeler)
		{
			_map = new Hashtable();
		}

		public void ResetMap()
		{
			_map.Clear();
		}

		public void SetClone(ICopyable orig, ICopyable copy)
		{
			_map.Add(orig, copy);
		}

		public override ICopyable GetClone(ICopyable ext)
		{
			if (_map.ContainsKey(ext))
			{
				return (ICopyable)_map[ext];
			}
			else
			{
				ICopyable copy = ext.MakeClone(this);
				SetClone(ext, copy);
				return copy;
			}
		}


	}
}
