using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the device touches into DeviceInput each frame and hands each one to the UIControl under
/// the finger. The control is picked when the touch begins, by a ray from each enabled camera
/// (Camera.main first) through the colliders, and keeps that touch until it ends.
/// </summary>
public class InputHandler : MonoBehaviour
{
	private const int MAX_TOUCHES = 10;

	/// <summary>
	/// While false no touch reaches a control; Touches and TouchCount are still updated.
	/// </summary>
	public bool Enable = true;

	private static InputHandler instance;
	private static DeviceInput[] touches = NewTouches();
	private static int touchCount;
	private static float zoom;

	/// <summary>
	/// The control and camera that took each finger's touch, by fingerId.
	/// </summary>
	private Dictionary<int, Target> targets = new Dictionary<int, Target>();

	private class Target
	{
		public UIControl control;
		public Camera camera;
	}

	public static InputHandler Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject inputHandler = new GameObject("InputHandler");
				instance = inputHandler.AddComponent<InputHandler>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Number of touches on the screen this frame; they are Touches[0] to Touches[TouchCount - 1].
	/// </summary>
	public static int TouchCount
	{
		get { return touchCount; }
	}

	public static DeviceInput[] Touches
	{
		get { return touches; }
	}

	/// <summary>
	/// The change in distance, in pixels, between the first two fingers since the last frame; 0
	/// without a pinch.
	/// </summary>
	public static float GetZoom()
	{
		return zoom;
	}

	private static DeviceInput[] NewTouches()
	{
		DeviceInput[] slots = new DeviceInput[MAX_TOUCHES];
		for (int i = 0; i < MAX_TOUCHES; i++)
		{
			slots[i] = new DeviceInput();
		}
		return slots;
	}

	private void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	private void Update()
	{
		float spread = touchCount >= 2 ? Vector3.Distance(touches[0].position, touches[1].position) : 0f;
		touchCount = Mathf.Min(Input.touchCount, MAX_TOUCHES);
		for (int i = 0; i < MAX_TOUCHES; i++)
		{
			DeviceInput slot = touches[i];
			if (i >= touchCount)
			{
				slot.phase = DeviceInput.Phase.Inactive;
				continue;
			}
			Touch touch = Input.GetTouch(i);
			// The delta is measured against the same finger's last frame; a new touch has none.
			bool tracked = touch.phase != TouchPhase.Began && slot.phase != DeviceInput.Phase.Inactive && slot.fingerId == touch.fingerId;
			slot.deltaPosition = tracked ? new Vector2(touch.position.x - slot.position.x, touch.position.y - slot.position.y) : Vector2.zero;
			slot.fingerId = touch.fingerId;
			slot.position = touch.position;
			// DeviceInput.Phase lists Unity's touch phases in the same order.
			slot.phase = (DeviceInput.Phase)(int)touch.phase;
		}
		zoom = 0f;
		if (spread > 0f && touchCount >= 2 && touches[0].phase != DeviceInput.Phase.Began && touches[1].phase != DeviceInput.Phase.Began)
		{
			zoom = Vector3.Distance(touches[0].position, touches[1].position) - spread;
		}

		if (!Enable)
		{
			targets.Clear();
			return;
		}
		for (int i = 0; i < touchCount; i++)
		{
			Dispatch(touches[i]);
		}
	}

	/// <summary>
	/// A touch released away from its control cancels it instead of touching it up.
	/// </summary>
	private void Dispatch(DeviceInput touch)
	{
		Target target;
		if (touch.phase == DeviceInput.Phase.Began)
		{
			targets.Remove(touch.fingerId);
			target = Pick(touch.position);
			if (target != null)
			{
				targets[touch.fingerId] = target;
				target.control.OnTouchDown(touch, target.control.gameObject);
			}
			return;
		}
		if (!targets.TryGetValue(touch.fingerId, out target))
		{
			return;
		}
		if (touch.phase == DeviceInput.Phase.Ended || touch.phase == DeviceInput.Phase.Canceled)
		{
			targets.Remove(touch.fingerId);
		}
		// A control destroyed or disabled since the touch began gets nothing more.
		if (target.control == null || !target.control.enabled)
		{
			return;
		}
		switch (touch.phase)
		{
		case DeviceInput.Phase.Moved:
			target.control.OnTouchMoved(touch, target.camera.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, 0f)));
			break;
		case DeviceInput.Phase.Ended:
			if (target.camera != null && ControlAt(target.camera, touch.position) == target.control)
			{
				target.control.OnTouchUp(touch, target.control.gameObject);
			}
			else
			{
				target.control.OnTouchCancelled(touch);
			}
			break;
		case DeviceInput.Phase.Canceled:
			target.control.OnTouchCancelled(touch);
			break;
		}
	}

	/// <summary>
	/// The first camera, Camera.main first, whose ray meets an enabled control.
	/// </summary>
	private Target Pick(Vector2 position)
	{
		List<Camera> cameras = new List<Camera>();
		if (Camera.main != null)
		{
			cameras.Add(Camera.main);
		}
		foreach (Object found in FindSceneObjectsOfType(typeof(Camera)))
		{
			Camera camera = found as Camera;
			if (camera.enabled && !cameras.Contains(camera))
			{
				cameras.Add(camera);
			}
		}
		foreach (Camera camera in cameras)
		{
			UIControl control = ControlAt(camera, position);
			if (control != null)
			{
				Target target = new Target();
				target.control = control;
				target.camera = camera;
				return target;
			}
		}
		return null;
	}

	/// <summary>
	/// The nearest enabled control whose collider the camera's ray meets; disabled controls let
	/// the ray through to the ones behind.
	/// </summary>
	private static UIControl ControlAt(Camera camera, Vector2 position)
	{
		UIControl nearest = null;
		float nearestDistance = float.MaxValue;
		Ray ray = camera.ScreenPointToRay(new Vector3(position.x, position.y, 0f));
		foreach (RaycastHit hit in Physics.RaycastAll(ray))
		{
			UIControl control = hit.transform.GetComponent<UIControl>();
			if (control != null && control.enabled && hit.distance < nearestDistance)
			{
				nearest = control;
				nearestDistance = hit.distance;
			}
		}
		return nearest;
	}
}
