/*
 * Shows in-game messages one at a time through a static instance. AddMessage starts Show on an
 * inactive popup, or queues the message while one is already visible. Show keeps the text up for
 * three seconds, then Hide plays the hide animation and either shows the next queued message or
 * deactivates the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupInGame : MonoBehaviour 
{
	private ShowAndHideAnim anim;
	private bool setup = false;
	private static PopupInGame inst = null;
	public TextMesh textMessage;
	private Queue<string> messages = new Queue<string>();

	public void SetUp()
	{
		inst = this;
		this.setup = true;
		this.anim = this.GetComponent<ShowAndHideAnim>();
		this.anim.HideImd();
		this.gameObject.SetActive(false);
	}

	void Awake()
	{
		// SetUp may already have been called from outside; the flag keeps Awake from repeating it.
		if(this.setup)
			return;
		this.SetUp();
	}

	void OnDestroy()
	{
		inst = null;
	}

	public static void AddMessage(string message)
	{
		if(inst == null)
			return;

		if(inst.gameObject.activeSelf)
			inst.messages.Enqueue(message);
		else
		{
			inst.gameObject.SetActive(true);
			inst.StartCoroutine(inst.Show(message));
		}
	}

	public static void HideImmediately(){
		if(inst == null)
			return;

		inst.anim.HideImd();
	}

	private IEnumerator Show(string message)
	{
		this.textMessage.text = message; 
		this.anim.Show();

		yield return new WaitForSeconds(3);

		this.StartCoroutine(this.Hide());
	}

	private IEnumerator Hide()
	{
		this.anim.Hide();

		yield return new WaitForSeconds(this.anim.hideTime + .1f);

		if(this.messages.Count > 0)
			this.StartCoroutine(this.Show(this.messages.Dequeue()));
		else
			this.gameObject.SetActive(false);
	}
}
