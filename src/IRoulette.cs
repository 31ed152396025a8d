using UniRx;

/// <summary>
/// What RouletteRotationController needs from the roulette it sits in (ItemRoulette, Roulette).
/// </summary>
public interface IRoulette
{
    /// <summary>True when a spin can be paid for.</summary>
    bool CanRun();

    /// <summary>True when a once-a-day free spin is due.</summary>
    bool DayOnceChange();

    /// <summary>False while a spin or its result is running.</summary>
    bool UnlockButton();

    void StartSpin();

    IObservable<Unit> OnSpinCompletedAsObservable();
}
