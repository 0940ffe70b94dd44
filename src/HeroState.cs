// The state of a unit's AI in battle (HeroAI.CurrentState).
public enum HeroState
{
	Wait,
	Run,
	Shoot,
	Prepare,
	Dying,
	Disappear,
	Stun,
	Pause
}
