namespace Klondike
{
    /// <summary>
    /// Ad Exchange のインタースティシャル広告: served through the AdMob SDK with the AdX unit.
    /// </summary>
    public class AdxInterstitial : AdMobInterstitial
    {
        protected override string UnitId
        {
            get { return Ad.Constants.Ad.ADX_INTERSTITIAL_UNIT_ID; }
        }
    }
}
