/*
 * Moves a UI element between anchored positions, either at once or along an eased curve over a set
 * time. It shows or hides the element through an Animator bool. Only one move runs at a time.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Animator))]
public class Cursor : MonoBehaviour
{
	[SerializeField] private AnimationCurve moveCurve;
	[SerializeField] private float moveDuration = 1f;

	private RectTransform rt;
	private Animator animator;
	private Coroutine animationCoroutine;
	private Vector2 to;
	
	public void Move(Vector2 to)
	{
		if (animationCoroutine != null)
		{
			StopCoroutine(animationCoroutine);
			// Jumping to the old target before reading the start point makes the new move begin
			// where the last one was heading, not from mid-flight.
			rt.anchoredPosition = this.to;
		}

		this.to = to;
		var from = rt.anchoredPosition;
		animationCoroutine = StartCoroutine(AnimateMove(from, to, moveDuration));
	}

	public void Snap(Vector2 to)
	{
		if (animationCoroutine != null)
		{
			StopCoroutine(animationCoroutine);
			animationCoroutine = null;
		}
		
		rt.anchoredPosition = to;
	}

	public void Show()
	{
		animator.SetBool("Hidden", false);
	}

	public void Hide()
	{
		animator.SetBool("Hidden", true);
	}

	private void Awake()
	{
		rt = GetComponent<RectTransform>();
		animator = GetComponent<Animator>();
	}

	private IEnumerator AnimateMove(Vector2 from, Vector2 to, float duration)
	{
		var timer = 0f;
		while (timer < moveDuration)
		{
			// The curve is sampled at the elapsed fraction. For example, 0.5 s into a 1 s move it
			// is evaluated at 0.5, and the result sets how far along the line the element sits.
			var p = moveCurve.Evaluate(timer / duration); 
			var b = Vector3.Lerp(from, to, p);
			rt.anchoredPosition = b;
			timer += Time.deltaTime;
			yield return null;
        }
		
		rt.anchoredPosition = to;
		animationCoroutine = null;
    }
}
