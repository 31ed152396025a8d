// Stand-in for Stan's Assets' SA.Common.Pattern.NonMonoSingleton: one lazily created instance.
namespace SA.Common.Pattern
{
	public abstract class NonMonoSingleton<T> where T : NonMonoSingleton<T>, new()
	{
		static T instance;
		public static T Instance { get { return instance ?? (instance = new T()); } }
	}
}
