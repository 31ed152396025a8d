// Stand-in for UniRx's own IObservable<T> of the .NET 3.5 era, which many game scripts use with only
// `using UniRx;` in scope. It is declared in the global namespace, so every script sees it (a type of
// the global namespace comes before one imported with `using System;`), and it derives from
// System.IObservable<T>, so it is the framework's observable as well.
public interface IObservable<out T> : System.IObservable<T>
{
}

namespace UniRx
{
	static class ObservableAdapter
	{
		/// <summary>Gives a framework observable the game's IObservable type.</summary>
		internal static IObservable<T> Wrap<T>(this System.IObservable<T> source)
		{
			return source as IObservable<T> ?? new Adapted<T>(source);
		}

		sealed class Adapted<T> : IObservable<T>
		{
			readonly System.IObservable<T> source;
			public Adapted(System.IObservable<T> source) { this.source = source; }
			public System.IDisposable Subscribe(System.IObserver<T> observer) { return source.Subscribe(observer); }
		}
	}
}
