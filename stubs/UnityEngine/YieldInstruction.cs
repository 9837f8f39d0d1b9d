// Stand-in for UnityEngine.YieldInstruction: what a coroutine can yield to wait.
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}
