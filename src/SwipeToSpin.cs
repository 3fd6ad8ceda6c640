/*
 * Lets the player rotate the spinner hub by dragging, and starts a timed spin when a swipe is fast
 * enough. The drag handlers turn pointer positions into angles around the local origin, rotate the
 * Hub by each delta and record the angular velocity. After release, Update lets that velocity
 * decay. On a fast swipe, the parent Spinner supplies a target angle. StartSpinning then
 * precomputes a path of angles that begins at the target and ends at the current angle. RunSpinner
 * plays this path backwards in time, so the wheel lands on the target. Clicks report the touched
 * angle through OnTouchSector.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Cubic ease-out: the value goes from b at t=0 to b+c at t=d, changing fast at first and
/// flattening at the end.
/// </summary>
public class EaseOutCubic : Easing
{
    public float Calc(float t, float b, float c, float d)
    {
        t /= d;
        t--;
        return c * ((t) * t * t + 1) + b;
    }
}

/// <summary>
/// Cubic ease-in, b + c·(t/d)³; e.g. t=50, d=100, b=20 and c=2980 give 20 + 2980·0.125 = 392.5.
/// </summary>
public class EaseInCubic : Easing
{
    public float Calc(float t, float b, float c, float d)
    {
        t /= d;
        return c * t * t * t + b;
    }
}

public class SwipeToSpin : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerClickHandler
{
	/// <summary>
	/// In degrees per second, compared with the release velocity that the drag code computes.
	/// </summary>
	public float MinSwipeSpeed = 100f;

	/// <summary>
	/// Speed in degrees per second at the target end of a spin, where the wheel is slowest.
	/// </summary>
	public float MinSpinSpeed = 20f;

    public float SpinningTimeMax;

    public float SpinningTimeMin;

    bool m_spinningEnabled = true;
    
	bool m_swiping;
	bool m_spinning;
	float m_currentSpinTime;
	Vector3 m_startPos;
	float m_startAngle;
	float m_lastAngle;
	float m_lastDelta;
	float m_lastAngularV;
	Camera m_camera;
	float m_startTime;
	List<float> m_positions;
	Tweener m_tweener;
	float[] m_spinnerRotation;

    public GameObject Hub;
    public Image HubCenter;
    public Action OnSpinFinished;
    public Action<float> OnTouchSector;

    TextMeshProUGUI m_debugTextBox;

    public void OnEnable()
	{
		m_camera = GetComponentInParent<Camera>();
        PrecalculateSpinnerPositions();
		ResetSwipeData();

        var debugCanvasTransform = TransformCategory.FindChildRecursively(transform, "DebugText");
        m_debugTextBox = debugCanvasTransform.GetComponent<TextMeshProUGUI>();
	}

    public void SpinningEnabled(bool state)
    {
        m_spinningEnabled = state;
        if(state)
        {
            ResetSwipeData();
        }
    }
    
	public void OnBeginDrag(PointerEventData eventData)
	{
		if(m_spinning == false)
		{
			m_swiping = true;

			Vector3 screenTouchPos = m_camera.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
			// The start point is taken in this object's local space; Atan2 then gives radians in
			// (-π, π].
			m_startPos = transform.InverseTransformPoint(screenTouchPos);
			m_startAngle = Mathf.Atan2(m_startPos.y, m_startPos.x);
			m_lastAngle = m_startAngle;
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if(m_swiping)
		{
			HubCenter.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);

			m_swiping = false;

			float swipeSpeed = m_lastAngularV;

            Spinner spinner = GetComponentInParent<Spinner>();

		    float targetAngle;

            // Spins only when the swipe speed exceeds MinSwipeSpeed and the spin button is
            // interactable. StartSpinFromSwipe comes last, so the Spinner is asked only when the
            // first two checks pass.
            if (Mathf.Abs(swipeSpeed) > MinSwipeSpeed && spinner.SpinButton.interactable && spinner.StartSpinFromSwipe(out targetAngle))
            {
                float currentAngle = this.Hub.transform.eulerAngles.z;
                StartSpinning(swipeSpeed, currentAngle, targetAngle);
            }
		}
	}

	float GetSpinnerAngleAtTime(List<float> positions, float maxTime, float currentTime)
	{
		// Spreads maxTime evenly over the entries; e.g. 300 entries over 5 s gives each entry
		// about 0.0167 s.
		float elementTime = (maxTime / positions.Count);

		int indexOfElement = (int)(currentTime / elementTime);

		float timeInElement = currentTime % elementTime;
		float normalizedTime = timeInElement / elementTime;

		// The index counts back from the end. At time 0 it equals Count and the last entry, the
		// starting angle, is returned. As time nears maxTime it approaches 0, the target. E.g. 300
		// entries at 2.5 of 5 s gives index 150, blending from entry 151 toward 150.
		indexOfElement = positions.Count - indexOfElement;

		if(indexOfElement < 0)
		{
            return positions[0];
		}

		if(indexOfElement + 1 >= positions.Count)
		{
            return positions[positions.Count - 1];
		}

		float start = positions[indexOfElement + 1];
		float end = positions[indexOfElement];

		// The path wraps at 360 degrees, so the step is taken the short way round.
		float lerped = Mathf.LerpAngle(start, end, normalizedTime);

		return lerped;
	}

    public void StartSpinning(float startVelocity, float currentAngle, float targetAngle)
    {
        // Each spin gets a random duration between the configured minimum and maximum.
        m_currentSpinTime = UnityEngine.Random.Range(SpinningTimeMin, SpinningTimeMax);

        m_positions = PrecalculateSpinnerPositions(m_currentSpinTime, MinSpinSpeed, startVelocity, currentAngle, targetAngle, new EaseInCubic());

        m_spinning = true;
        m_startTime = Time.time;
        m_lastAngularV = 0f;

        // Any running punch tween is finished so it can't fight the scripted rotation.
        if (m_tweener != null)
        {
            m_tweener.Complete();
        }
    }

	public void StartSpinning(float targetAngle)
	{
        float currentAngle = this.Hub.transform.eulerAngles.z;

        // A programmatic spin always uses 3000 degrees per second in the positive direction.
        StartSpinning(3000f, currentAngle, targetAngle);
	}

	void ResetSwipeData()
	{
		m_swiping = false;
		m_spinning = false;
        m_lastAngle = Hub.transform.eulerAngles.z;
	}

	void Update()
	{
		if(m_spinning)
		{
			RunSpinner();
		}
        else if(m_spinningEnabled)
		{
			if(m_swiping == false)
			{
				// After release, the wheel coasts with friction: the velocity is scaled by 0.95
				// per frame until it reaches 1 degree per second. E.g. 100 deg/s needs about 90
				// frames, since 0.95^90 ≈ 0.0099.
				if(Mathf.Abs(m_lastAngularV) > 1f)
				{
					m_lastDelta = m_lastAngularV * Time.deltaTime;
					m_lastAngularV = m_lastAngularV * 0.95f;

					Hub.transform.Rotate(new Vector3(0f, 0f, m_lastDelta));

					if(Mathf.Abs(m_lastAngularV) <= 1f)
					{
                        // A small punch in the direction of motion plays as the coasting stops.
                        m_tweener = Hub.transform.DOPunchRotation(new Vector3(0, 0, m_lastAngularV > 0 ? 1 : -1), 4, 0, 0.8f);
					}
				}
			}
		}
	}

	void CalculateAngleFromDrag(PointerEventData eventData)
	{
		Vector3 screenTouchPos = m_camera.ScreenToWorldPoint(eventData.position);
		Vector3 localPoint = transform.InverseTransformPoint(screenTouchPos);

		float currentAngle = Mathf.Atan2(localPoint.y, localPoint.x);

		// Handles the ±π seam: when the pointer crosses it, the last angle is shifted by 2π so the
		// delta stays the short step. E.g. last -3.1 and current 3.1 make the last angle about
		// 3.18, a step of about -4.8 degrees.
		if(currentAngle > Mathf.PI / 2f && m_lastAngle < 0f)
		{
            m_lastAngle += Mathf.PI * 2f;
		}
		else if(currentAngle < -Mathf.PI / 2f && m_lastAngle > 0f)
		{
            m_lastAngle -= Mathf.PI * 2f;
		}

		m_lastDelta = (m_lastAngle - currentAngle) * Mathf.Rad2Deg * (-1f);
		// Velocity in degrees per second; OnEndDrag reads it as the swipe speed.
		m_lastAngularV = m_lastDelta / Time.deltaTime;

		Hub.transform.Rotate(new Vector3(0f, 0f, m_lastDelta));

		m_lastAngle = currentAngle;
	}

	void RunSpinner()
	{
		float elapsed = Time.time - m_startTime;

		float angle = GetSpinnerAngleAtTime(m_positions, m_currentSpinTime, elapsed);

		Quaternion quat = Quaternion.Euler(new Vector3(0f, 0f, angle));

        Hub.transform.rotation = quat;

		if(elapsed >= m_currentSpinTime)
		{
			m_spinning = false;

		    // The spin finishes with a punch of random strength between 0.75 and 2 degrees, signed
		    // by m_lastAngularV.
		    if(Mathf.Abs(m_lastAngularV) <= 1f)
		    {
		        var shakeAmount = UnityEngine.Random.Range(0.75f, 2f);
                m_tweener = Hub.transform.DOPunchRotation(new Vector3(0, 0, m_lastAngularV > 0 ? shakeAmount : -shakeAmount), 4, 0, 0.8f);
		    }

            if (OnSpinFinished != null)
            {
                OnSpinFinished();
            }
		}
	}

	/// <summary>
	/// Builds the path backwards from targetAngle at 60 steps per second. The first
	/// spinningTime·60+1 steps ease the speed from minSpeed up toward startingSpeed. Steps then
	/// continue at the last speed until they come within one step of startingAngle, which closes
	/// the list. E.g. a 4 s spin has 241 eased steps.
	/// </summary>
	List<float> PrecalculateSpinnerPositions(float spinningTime, float minSpeed, float startingSpeed, float startingAngle, float targetAngle, Easing easing)
	{
		List<float> positions = new List<float>();

		float directionSign = startingSpeed > 0.0f ? 1.0f : -1.0f;
		// The minimum speed takes the swipe's sign, so the whole path turns one way.
		minSpeed *= directionSign;		

		float currSpeed = minSpeed;
		float angle = targetAngle;

		int iterations = (int)(spinningTime * 60f) + 1;

		for(int i = 0; i < iterations; ++i)
		{
			positions.Add(angle);

			currSpeed = easing.Calc(i, minSpeed, startingSpeed - minSpeed, iterations);
			angle -= (currSpeed / 60f);
			// The modulo keeps angles within (-360, 360); playback blends them with LerpAngle.
			angle %= 360f;
		}

        // The extra steps cover the remaining arc to the current angle. Playback still lasts
        // spinningTime, so more entries only make each entry shorter.
        while (Mathf.Abs(Mathf.DeltaAngle(angle, startingAngle)) > Mathf.Abs(currSpeed / 60f))
		{
			positions.Add(angle);
			angle -= (currSpeed / 60f);
			angle %= 360f;
		}

		positions.Add(startingAngle);

		return positions;
	}

    /// <summary>
    /// Fills m_spinnerRotation with 60 angles written from the last index down. It starts at 0 with
    /// MinSpinSpeed, and the speed grows 10% per step.
    /// </summary>
    void PrecalculateSpinnerPositions()
    {
        int iterations = 60;
        m_spinnerRotation = new float[iterations];

        float currentSpeed = MinSpinSpeed;
        float angle = 0f;

        for (int i = iterations - 1; i >= 0; --i)
        {
            m_spinnerRotation[i] = angle;
            angle += (currentSpeed * (1f / 60f));
            angle %= 360f;
            
            currentSpeed += currentSpeed * 10.0f * 0.01f;
        }
    }

    /// <summary>
    /// Unlike the list overload, this one plays the array forward and holds the last entry once the
    /// time reaches it.
    /// </summary>
    float GetSpinnerAngleAtTime(float[] positions, float maxTime, float currentTime)
    {
        float elementTime = (maxTime / positions.Length);

        float indexOfElement = (currentTime / elementTime);

        float timeInElement = currentTime % (elementTime);
        float normalizedTime = timeInElement / elementTime;

        if( indexOfElement >= positions.Length -1 )
        {
            return positions[positions.Length - 1];
        }

        float start = positions[(int)indexOfElement];
        float end = positions[(int)indexOfElement + 1];

        float lerped = Mathf.Lerp(start, end, normalizedTime);
        return lerped;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // A drag during a spin would leave the wheel coasting off the won sector once it stops.
        if (m_spinning == false)
        {
            CalculateAngleFromDrag(eventData);
        }

        if (m_tweener != null)
        {
            m_tweener.Complete();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Vector3 screenTouchPos = m_camera.ScreenToWorldPoint(eventData.position);
        // Uses hub-local space, so the angle is measured relative to the wheel's current rotation.
        Vector3 localPoint = Hub.transform.InverseTransformPoint(screenTouchPos);

        float currentAngle = Mathf.Atan2(localPoint.y, localPoint.x);
        // - PI/2 to make zero angle point up instead of right
        currentAngle -= (Mathf.PI / 2.0f);

        // OnTouchSector is invoked directly, so it must be assigned before any click arrives.
        OnTouchSector(currentAngle);

        if (m_tweener != null)
        {
            m_tweener.Complete();
        }
    }
}
