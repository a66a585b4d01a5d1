using UnityEngine;

/// <summary>
/// Component for recognizing some gestures in GameObject.
/// -> This component needs an attached collider.
/// -> This component just in this moment can detect taps and slides, in the future, this
/// implementation should be changed to use the inputFramework mechanism and delegates.
/// </summary>
[RequireComponent (typeof (Collider2D))]
public class GestureRecognizer : MonoBehaviour 
{
    /// <summary>
    /// Type of delegate for slide recognized
    /// </summary>
	public delegate void SlideHandler(Vector2 slideDistance, bool started);

    /// <summary>
    /// Type of delegate for touch recognized
    /// </summary>
	public delegate void TouchHandler(Vector2 position, bool started);

    /// <summary>
    /// Type of delegate for long touches recognized
    /// </summary>
	public delegate void LongTouchHandler(Vector2 position, float time);

    /// <summary>
    /// Flag to indicate if this GestureRecognizer component have to detect slides
    /// </summary>
    public bool recognizeSlide;

    /// <summary>
    /// Flag to indicate if this GestureRecognizer component have to detect touches
    /// </summary>
    public bool recognizeTouch;

    /// <summary>
    /// Flag to indicate if this GestureRecognizer component have to detect long touches
    /// </summary>
    public bool recognizeLongTouch;

    /// <summary>
    /// Time in seconds to consider a touch as a longTouch
    /// </summary>
    public float longTouchTime = 0.1f;

    /// <summary>
    /// Pixels threshold to accept a touch as a slide, if usePercentage is true, this value will represent
    /// percentage related to width
    /// </summary>
    public float pixelsThreshold = 25;

    /// <summary>
    /// Flag to indicate if the threshold value has to be used as proportion of width
    /// </summary>
    public bool usePercentage;

    /// <summary>
    /// Time to wait before decide if an user just tap in widget
    /// </summary>
    public float waitTimeForDecideTouch = 0.5f;

	/// <summary>
	/// Custom camera to get touches
	/// </summary>
	public Camera guiCamera;

    /// <summary>
    /// Delegate to subscribe when want to recognize slide
    /// </summary>
    public event SlideHandler onSlide;

    /// <summary>
    /// Delegate to subscribe when want to recognize taps
    /// </summary>
    public event TouchHandler onTouch;

    /// <summary>
    /// Delegate to subscribe when want to recognize long touches
    /// </summary>
    public event LongTouchHandler onLongTouch;

    /// <summary>
    /// Using a fingerId to get the touch associated with GameObject
    /// </summary>
    private int buttonFingerId = -1;
    
    /// <summary>
    /// Position when slide or touch starts
    /// </summary>
    private Vector3 startTouch;
    
    /// <summary>
    /// Time when touch starts
    /// </summary>
    private float touchTime;
    
    /// <summary>
    /// If a touch has been recognized
    /// </summary>
    private bool touchRecognized;

    /// <summary>
    /// If a slide has been recognized
    /// </summary>
    private bool slideRecognized;

    /// <summary>
    /// Real threshold that has to be used as threshold to recognize slides and taps
    /// This value is calculated depending on usePercentage value
    /// </summary>
    private int realPixelThreshold;

    /// <summary>
    /// Late component initialization
    /// </summary>
    private void Start()
    {
		// Falls back to the main camera when no GUI camera is set.
		if(guiCamera == null)
			guiCamera = Camera.main;

        // Calculate pixel threshold depending on the percentage set
        PixelsThreshold = pixelsThreshold;
    }

    /// <summary>
    /// Update step mechanism to recognize the gesture by the configuration
    /// of this component
    /// </summary>
    private void Update() 
    {
        // While no finger is owned, every touch in any phase is tested as a new start, so only the
        // first touch that lands on the collider is tracked.
        if (Input.touchCount > 0)
        {
            foreach(Touch t in Input.touches)
            {
               // Once a finger is owned, touches from other fingers are ignored.
               if (buttonFingerId == -1)
               {
                 OnBeginTouch(new Vector3(t.position.x, t.position.y, 0), t.fingerId);
               } 
               else if (buttonFingerId == t.fingerId 
                        && (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary))
               {
                 OnContinueTouch(new Vector3(t.position.x, t.position.y, 0), t.fingerId);
               }
               else if (buttonFingerId == t.fingerId
                        && (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled))
               {
				 Debug.Log ("Ending touch on: " + this.name);
                 OnEndTouch(new Vector3(t.position.x, t.position.y, 0), t.fingerId);
               }
            }
        }
    }

    /// <summary>
    /// Internal method to attend finger movements after a touch has started
    /// It will calculate slides if activated
    /// </summary>
    /// <param name="pos">Position.</param>
    /// <param name="touchId">Touch Id.</param>
    private void OnContinueTouch(Vector3 pos, int touchId)
    {
        // Distance is in screen pixels, because the start position is stored as a screen position.
        Vector3 slideDistance = pos - startTouch;
        float elapsedTime = Time.realtimeSinceStartup - touchTime;

        // Decide if a slide should be launch, only if onTouch is not being launched
        if ((elapsedTime > waitTimeForDecideTouch) && !touchRecognized && !slideRecognized)
        {
            // Both axes must stay under the threshold; a move exactly on it is neither a tap nor a
            // slide.
            if (recognizeTouch && Mathf.Abs(slideDistance.x) < realPixelThreshold
                    && Mathf.Abs(slideDistance.y) < realPixelThreshold)
            {
                if (!touchRecognized)
				{
					touchRecognized = true;
                	if (onTouch != null)
					{
						Debug.Log ("Sending touch");
						// The start of a tap is reported with the current position, not the start
						// position.
						onTouch(pos, true);
					}
				}

            }
            else if (recognizeSlide)
            {
                if (Mathf.Abs(slideDistance.x) > realPixelThreshold
                    || Mathf.Abs(slideDistance.y) > realPixelThreshold)
                {
                    if (!slideRecognized)
					{
						slideRecognized = true;
                    	if (onSlide != null)
						{
							Debug.Log ("Sending slide");
                        	onSlide(new Vector2(slideDistance.x, slideDistance.y), true);
						}
					}
                }
            }
        }
    }

    /// <summary>
    /// Event to attend when a touch begins on associated object
    /// </summary>
    /// <param name="pos">Position.</param>
    /// <param name="touchId">Touch Id.</param>
    private void OnBeginTouch(Vector3 pos, int touchId)
    {
		// The touch must land on this object's 2D collider to be owned.
		Vector3 worldPos = guiCamera.ScreenToWorldPoint(pos);

		if (collider2D.OverlapPoint(new Vector2(worldPos.x, worldPos.y)))
        {
			Debug.Log ("Starting new touch on: " + this.name);
            // Flags are reset for each new gesture, so one gesture fires each start event at most
            // once.
            touchRecognized = false;
            slideRecognized = false;
            touchTime = Time.realtimeSinceStartup;
            startTouch = pos;
            buttonFingerId = touchId;
        }
    }

    /// <summary>
    /// Method used to attend to finger release
    /// It will calculate taps and long taps if activated
    /// </summary>
    /// <param name="pos">Position.</param>
    /// <param name="touchId">Touch Id.</param>
    private void OnEndTouch(Vector3 pos, int touchId)
    {		
        // Only the owned finger ends the gesture.
        if (touchId == buttonFingerId)
        {
            Vector3 slideDistance = pos - startTouch;

            float elapsedTime = Time.realtimeSinceStartup - touchTime;

            // A slide or a long touch wins unless a tap was already reported while held, which then
            // gets its end. Order matters: a slide is checked first, then a long touch, then a tap.
            if (recognizeSlide && !touchRecognized
                && (Mathf.Abs(slideDistance.x) > realPixelThreshold
                    || Mathf.Abs(slideDistance.y) > realPixelThreshold))
            {
                Debug.Log("Slide on: " + slideDistance);
                // The handlers here have no null checks; with the matching flag set, a subscriber
                // must exist or this throws.
                onSlide(new Vector2(slideDistance.x, slideDistance.y), false);
            } else if (elapsedTime >= longTouchTime && recognizeLongTouch && !touchRecognized)
            {
                onLongTouch(new Vector2(startTouch.x, startTouch.y), elapsedTime);
            } else {
                if (recognizeTouch)
                {
                    // If tap is very fast, we need to make both events
                    if ( elapsedTime < waitTimeForDecideTouch)
                    {
						Debug.Log ("Launching StartEnd onTouch event");
                        // A fast tap never got a start event, so both are sent with
                        // waitTimeForDecideTouch between them.
                        StartCoroutine(startEndTouchCoroutine());
                    } else {
						Debug.Log ("Launching onTouch end event");
                        // A slow tap already got its start event while held; only the end is sent.
                        onTouch(new Vector2(startTouch.x, startTouch.y), false);
                    }
                }
            }

            // Reset finger Id
            buttonFingerId = -1;
        }
    }

    /// <summary>
    /// Coroutine to launch start and end of a tap when this is very fast
    /// </summary>
    /// <returns>Iterator.</returns>
    private System.Collections.IEnumerator startEndTouchCoroutine()
    {
        onTouch(new Vector2(startTouch.x, startTouch.y), true);
        yield return new WaitForSeconds( waitTimeForDecideTouch );
        onTouch(new Vector2(startTouch.x, startTouch.y), false);
    }

    /// <summary>
    /// Method to clear component state
    /// </summary>
    public void Clear()
    {
        // Only drops finger ownership; the tap and slide flags stay until the next touch begins.
        buttonFingerId = -1;
    }

    /// <summary>
    /// Description of PixelsThreshold.
    /// </summary>
    /// <value>
    /// Returns the threshold in pixels
    /// </value>
    public float PixelsThreshold
    {
		get
		{
			return pixelsThreshold;
		}
		set
		{
			// The threshold in use is worked out again on each change, and once in Start.
			pixelsThreshold = value;
			realPixelThreshold = (int)pixelsThreshold;
			if (usePercentage)
			{
				// With usePercentage the threshold is a fraction of screen width: 0.05 on a 1080-pixel
				// screen gives 54 pixels. Values are cut to int.
				realPixelThreshold = (int)(Screen.width * pixelsThreshold);
			}
		}
    }
}
