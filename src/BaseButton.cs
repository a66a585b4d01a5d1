using System.Collections;
using UnityEngine;

/// <summary>
/// Abstract base class for button with scaling effect and sound
/// </summary>
[RequireComponent (typeof (Collider2D))]
[RequireComponent (typeof (AudioSource))]
public class BaseButton : MonoBehaviour 
{
    public GameObject target;
    public string message;
    public AudioClip sound;
	public Camera guiCamera;
    /// <summary>
    /// Scale reached while pressed; z stays at 1 for 2D sprites.
    /// </summary>
    public Vector3 scaleTarget = new Vector3(1.2f, 1.2f, 1.0f);    
    public float scaleTime = 0.2f;

	/// <summary>
	/// Can be used with different finger ownership checkings
	/// </summary>
	private int buttonFingerId = -1;

    private Vector3 initialScale;

    private bool mouseDownOnButton = false;

    private void Awake()
    {
        // Must be saved before any tween changes the scale, since release tweens back to it.
        initialScale = transform.localScale;

		// Call derived class
		OnAwake();

		// If not, we'll get main camera
		if(guiCamera == null)
			guiCamera = Camera.main;
    }

    /// <summary>
    /// Method that will be launched just in Awake step
    /// </summary>
    protected virtual void OnAwake()
    {}

    /// <summary>
    /// Method launched in Update step
    /// </summary>
    private void Update () 
    {	
		Touch[] touches = Input.touches;
		// Touch and mouse are both handled: touches here, mouse through the OnMouse events.
		foreach (Touch t in touches)
		{
			// Check if button is touched
			if (t.phase == TouchPhase.Began && !mouseDownOnButton)
			{
				Vector3 worldPos = guiCamera.ScreenToWorldPoint(new Vector3(t.position.x, t.position.y, 0));
				if (collider2D.OverlapPoint(new Vector2(worldPos.x, worldPos.y)))
				{
					OnPushButton(t.position);
					buttonFingerId = t.fingerId;
				}
			}
			else if (t.phase == TouchPhase.Ended && t.fingerId == buttonFingerId)
			{
				// Only the finger that pressed can release, so other fingers lifting do nothing.
				OnReleaseButton(t.position);
				// Reset finger Id
				buttonFingerId = -1;
			}
		}

        OnUpdate();
    }

    /// <summary>
    /// Method launched in Update step
    /// </summary>
    protected virtual void OnUpdate()
    {}

    /// <summary>
    /// Method launched in Mouse down event (InputMouse pressed and over object)
    /// </summary>
    private void OnMouseDown()
    {
		OnPushButton(Input.mousePosition);
    }

    /// <summary>
    /// Method launched in Mouse up event (InputMouse released and over object)
    /// </summary>
    private void OnMouseUp()
    {
		OnReleaseButton(Input.mousePosition);
    }

    /// <summary>
    /// Method launched when button is pushed
    /// </summary>
	protected virtual void OnPushButton(Vector3 position)
    {
        // Both touch and mouse press set this, so a release only counts after a press.
        mouseDownOnButton = true;
        StartCoroutine(ShowTween(initialScale, scaleTarget));
    }
    
    /// <summary>
    /// Method launched when button is released
    /// </summary>
	protected virtual void OnReleaseButton(Vector3 position)
    {
        if (mouseDownOnButton)
        {
            StartCoroutine(ShowTween(scaleTarget, initialScale));
            mouseDownOnButton = false;

			// The action only fires when release happens over the button, so dragging off cancels
			// it.
			Vector3 worldPos = guiCamera.ScreenToWorldPoint(position);

			if (collider2D.OverlapPoint(new Vector2(worldPos.x, worldPos.y)))
            {
                Execute();
            }
        }
    }

    /// <summary>
    /// Coroutine that apply scaling transformation on button (Pushing or releasing)
    /// </summary>
    /// <param name="from">Scale from.</param>
    /// <param name="to">Scale to.</param>
    private IEnumerator ShowTween(Vector3 from, Vector3 to)
    {
        // t grows by the share of scaleTime that passed each frame; with scaleTime 0.2 at 60 fps
        // it takes about 12 frames. t may pass 1, which Lerp clamps.
        float t = 0.0f;
		while (t < 1.0f)
		{
		  t += Mathf.Clamp01(Time.deltaTime / scaleTime);
		  transform.localScale = Vector3.Lerp(from, to, t);
		  yield return null;
		}
    }

    /// <summary>
    /// Execute the action defined in button (Sound and calls target with info)
    /// </summary>
    protected virtual void Execute()
    {
        // Runs as a coroutine so the target is called after the sound ends.
        StartCoroutine(ExecuteOnSoundEnd());
    }

    /// <summary>
    /// Plays sound if defined and when it's end it calls target and launch info
    /// </summary>
    protected IEnumerator ExecuteOnSoundEnd()
    {
        if (sound != null)
        {
            audio.PlayOneShot(sound);
            // The message goes out only after the full clip length, so the target reacts late by
            // that much.
            yield return new WaitForSeconds(sound.length);
        }

        if (target != null && message != null)
        {
            // The button is passed as the argument; the target must have a method with this name.
            target.SendMessage(message, this);
        }
    }
}
