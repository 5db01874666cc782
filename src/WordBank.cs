/*
 * Word list asset holding the events raised on completion, finished words, failed letters and
 * timeout, plus timing, damage and mode settings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu (fileName = "New Word Bank", menuName = "Word Bank")]
public class WordBank : ScriptableObject
{
	public UnityEvent onCompleteEvent;
	public UnityEvent onCompleteWordEvent;
	public UnityEvent onFailLetterEvent;
	public UnityEvent onTimerUpEvent;
	public bool startInPause = true;
	public Type type;
	public bool repeatIfFailFlash;

	public float timePerWord = 10;
	public float maxTime;
	public int damageToPlayer = 10;

	public List<string> originalWords = new List<string>()
	{
		"Hello",
		"World"
	};

	/// <summary>
	/// Chosen per asset through the type field.
	/// </summary>
	public enum Type { Normal, Flash }
}
