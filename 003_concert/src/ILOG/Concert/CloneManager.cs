namespace ILOG.Concert
{
	public abstract class CloneManager
	{
		private IModeler _modeler;

		public IModeler Modeler
		{
			get
			{
				return _modeler;
			}
		}

		public CloneManager(IModeler modeler)
		{
			_modeler = modeler;
		}

		public abstract ICopyable GetClone(ICopyable ext);
	}
}
