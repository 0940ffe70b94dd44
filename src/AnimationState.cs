// The pose a unit's AnimationContainer plays (global: takes precedence over Spine.AnimationState in src).
public enum AnimationState
{
	Wait,
	Run,
	Shoot,
	Shoot2,
	Prepare,
	Death,
	Disappear
}
