using UnityEngine;

// Gradient effect running over the flag of a team hero card; HeroCard only turns it on and off
public class GradientRunner : MonoBehaviour
{
}
