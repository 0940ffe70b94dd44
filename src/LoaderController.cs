/*
 * Runs the loading screen. Other code raises the static LoadingStep, and Update turns each new
 * step into a progress fraction and a localized caption. The NexSlide coroutine cycles background
 * slides once a second until the step reaches MaxSteps.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoaderController : MonoBehaviour {
	public static int MaxSteps = 18;
	public static string UserServiceID = "";
	public static LoaderController Instance;
    public Image BackgroundOne;
    public Image BackgroundTwo;
    public Image ProgressBar;
	public Text LoadingText;
	public Text LoadingLoadText;
	public Animator LoaderAnimator;
	public Text ServiceID;
	
	public Sprite[] Slides;

	private float Period = 0.3f;
	private float last_time;

	private int LastLoadingStep = -1;
	private int LastIndex;
	private float progress;

	public static int LastStep;
	
	void Awake()
	{
		Instance = this;
	}

	public static int LoadingStep
	{
		get {return LastStep;}
		// The step can only grow, so a lower value is ignored and the progress never moves
		// backwards.
		set 
		{
			if(value >= LastStep)
				LastStep = value;
		}
	}

	public IEnumerator NexSlide () 
	{
		int ImageIndex = 0;
		// The loop ends only when LastStep equals MaxSteps exactly.
		while(LastStep != MaxSteps)
		{
			yield return new WaitForSeconds(1f);
	        BackgroundOne.sprite = Slides[ImageIndex];
			LastIndex = ImageIndex;
			// The animator trigger starts the slide transition, and AnimEnd then copies the same
			// sprite to the back image.
			LoaderAnimator.SetTrigger("Swith");
	        // The index wraps to 0 after the last slide.
	        if(ImageIndex < Slides.Length - 1)
			{
	        	ImageIndex++;
			}
	        else
			{
	        	ImageIndex = 0;
			}
		}
	}

	public void AnimEnd()
	{
		BackgroundTwo.sprite = Slides[LastIndex];
	}

	public void UpdateLoadingText()
	{
		// A lookup result that still contains "Label" is treated as having no caption for that
		// step, so both texts are emptied.
		if(LoadingText != null && !TextController.Instance.getText("Label_LoadingStep." + LoadingStep).Contains("Label"))
		{
			LoadingLoadText.text = TextController.Instance.getText("Label_LoadingProccess");
			LoadingText.text = TextController.Instance.getText("Label_LoadingStep." + LoadingStep);
		}
		else
		{
			LoadingLoadText.text = "";
			if(LoadingText != null) LoadingText.text = "";
		}
	}

	void Update () {
		// Each frame the bar closes 10% of the gap to the target, which gives a smooth ease-out.
		if(ProgressBar != null) ProgressBar.fillAmount = Mathf.Lerp(ProgressBar.fillAmount, progress, 0.1f);

		if(LoadingStep > LastLoadingStep)
		{
			last_time = Time.time;
			// For example, step 9 of 18 gives 0.5. The value is capped at 1.
			progress = (float)LoadingStep / (float)MaxSteps;
			if(progress>1) progress = 1;

			if(ProgressBar != null)
			{
				UpdateLoadingText();
				ServiceID.text = UserServiceID;
			}

			LastLoadingStep = LoadingStep;
		}
	}
}
