// Stand-in for the runtime of Unity's Boo script language, whose callable type the scripts use for callbacks.
namespace Boo.Lang
{
	public interface ICallable
	{
		object Call(object[] args);
	}
}
