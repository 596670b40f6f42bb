using System.Collections;

namespace ILOG.Concert
{
	public interface IModel : IAddable
	{

		IAddable Add(IAddable object_renamed);
		IAddable[] Add(IAddable[] objects);
		IAddable[] Add(IAddable[] objects, int start, int num);
		IAddable Remove(IAddable object_renamed);
		IAddable[] Remove(IAddable[] objects);
		IAddable[] Remove(IAddable[] objects, int start, int num);
		IEnumerator GetEnumerator();
	}
}
