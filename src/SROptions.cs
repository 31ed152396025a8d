/*
 * A debug options object with one shared instance, Current, whose methods carry Category,
 * DisplayName and Sort attributes. The game entries add 100 or 1000 to the saved carrot count, or
 * force the scene's PlayState into its clear state if one exists. The nested attribute classes
 * hold values set once in their constructors, and NumberRange and Increment can be placed only on
 * properties.
 */
using System;
using System.ComponentModel;

public class SROptions
{
	#region Attributes

	[AttributeUsage(AttributeTargets.Property)]
	public sealed class NumberRangeAttribute : System.Attribute
	{
		public readonly double Min;
		public readonly double Max;

		public NumberRangeAttribute(double min, double max)
		{
			Min = min;
			Max = max;
		}
	}

	[AttributeUsage(AttributeTargets.Property)]
	public sealed class IncrementAttribute : System.Attribute
	{
		public readonly double Increment;

		public IncrementAttribute(double increment)
		{
			Increment = increment;
		}
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
	public sealed class SortAttribute : System.Attribute
	{
		public readonly int SortPriority;

		public SortAttribute(int priority)
		{
			SortPriority = priority;
		}
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
	public sealed class DisplayNameAttribute : System.Attribute
	{
		public readonly string Name;
		public DisplayNameAttribute(string name)
		{
			Name = name;
		}
	}
	#endregion

	[Category("Game")]
	[DisplayName("Add carrot +100")]
	[Sort(0)]
	public void AddCarrot100()
	{
		Klondike.SaveManager.status.Carrots.Value += 100;

	}

	[Category("Game")]
	[DisplayName("Add carrot +1000")]
	[Sort(1)]
	public void AddCarrot1000()
	{
		Klondike.SaveManager.status.Carrots.Value += 1000;
	}

	[Category("Game")]
	[DisplayName("Clear")]
	[Sort(4)]
	public void Clear()
	{
		// FindObjectOfType returns null when no active PlayState exists, and in that case Clear
		// does nothing.
		var playState = UnityEngine.Object.FindObjectOfType<Klondike.PlayState>();

        if (playState != null)
        {
            playState.Debug_toClearState();
        }
	}

    private static readonly SROptions _current = new SROptions();
    public static SROptions Current { get { return _current; } }

    #region INotifyPropertyChanged implementation

    public event SROptionsPropertyChanged PropertyChanged;

    public void OnPropertyChanged(string propertyName)
    {
        // The event is raised only when a handler is attached, and it passes the property name as
        // a plain string.
        if (PropertyChanged != null)
            PropertyChanged(this, propertyName);
    }

    #endregion
}
