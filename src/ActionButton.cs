/*
 * Pulses this object's scale with two chained tweens: linear growth to power over half of time,
 * then back to 1 over the other half.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ActionButton : MonoBehaviour {

	public void Jump(float power, float time){
		GoTweenChain tChain = new GoTweenChain ();
		AbstractGoTween t;

		GoTweenConfig g = new GoTweenConfig().scale(power,false).setEaseType(GoEaseType.Linear);
		t = Go.to (this.transform, time * 0.5f, g);
		tChain.append (t); 

		GoTweenConfig g2 = new GoTweenConfig().scale(1f,false);
		t = Go.to (this.transform, time * 0.5f, g2);
		tChain.append (t);

		tChain.play ();
	}
}
