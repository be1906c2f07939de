// Stand-in for the AdColony plug-in's video zone type.
public enum ADCVideoZoneType { None, Interstitial, Rewarded }
