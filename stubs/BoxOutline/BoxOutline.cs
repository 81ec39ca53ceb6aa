// Stand-in for the BoxOutline UI effect: a component that is only switched on and off (no rendering).
public class BoxOutline : UnityEngine.Behaviour { }
