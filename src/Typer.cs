/*
 * Runs a typing encounter, acting as a singleton. SetWordBank copies, shuffles and lowercases the
 * bank's words, sets up the timer for the combat type, adds one heart per word and pops the first
 * word. Update polls the keyboard while a bank is active and counts down while startCounter is
 * set. Correct keys build up currDoingWord; a finished word pops the next one, and an empty list
 * ends the encounter. FinishWordTyping ends it from outside. Both endings clear isTyping after a
 * 0.25s delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Typer : MonoBehaviour
{
	public static Typer instance;

	/// <summary>
	/// One heart per word in the bank; filled hearts show the words still to type.
	/// </summary>
	private List<UI_Heart> enemyHearts = new List<UI_Heart>();

	public bool isTyping;

	/// <summary>
	/// The expected characters of currentWord, read by index in AddLetter.
	/// </summary>
	public List<char> letterInWord = new List<char>();

	public List<string> workingWords = new List<string>();

	public PlayerMovement playerMovement;

	public WordBank currentWordBank;

	public TextMeshProUGUI wordOutput;

	public TextMeshProUGUI wordInput;

	public TextMeshProUGUI timerText;

	public Image timeBar;

	public GameObject timerGroup;

	public Transform enemyHeartHolder;

	public UI_Heart enemyHeartPrefab;

	private WordBank.Type typeOfCombat;

	private float maxTimeFlash;

	private float maxTimePerWord;

	private float maxTime;

	private float currTimeLeft;

	private bool startCounter;

	public UnityEvent onCompleteEvent;

	public UnityEvent onCompleteWordEvent;

	public UnityEvent onFailLetterEvent;

	public UnityEvent onTimerUpEvent;

	public string currDoingWord;

	public int currLeterIndex;

	public string currentWord;

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
	}

	private void SetCurrentWord()
	{
		currentWord = GetWord();
		// An empty string from GetWord means every word is done. Unlike FinishWordTyping, this
		// path leaves listeners on this component's events attached.
		if (currentWord == string.Empty)
		{
			currentWordBank.onCompleteEvent.Invoke();
			onCompleteEvent.Invoke();
			startCounter = false;
			Invoke("ResetIsTypeDelay", 0.25f);
			currentWordBank = null;
			playerMovement.SetTargetView(null);
			timerGroup.SetActive(value: false);
			ResetTimers();
			ClearEnemyHearts();
			CameraShake.instance.Add(0.5f, 0.3f, 0.2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
			CameraShake.instance.Add(0.5f, 0.3f, 0.2f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);
			return;
		}
		switch (typeOfCombat)
		{
		case WordBank.Type.Normal:
			// Normal mode restarts the countdown for each word. Flash keeps one countdown for the
			// whole encounter.
			currTimeLeft = maxTimePerWord;
			UpdateTimeTimer();
			UpdateHearts();
			break;
		case WordBank.Type.Flash:
			UpdateHearts();
			break;
		}
		currentWordBank.onCompleteWordEvent.Invoke();
		onCompleteWordEvent.Invoke();
		currDoingWord = string.Empty;
		letterInWord.Clear();
		currLeterIndex = 0;
		char[] array = currentWord.ToCharArray();
		for (int i = 0; i < array.Length; i++)
		{
			char item = array[i];
			letterInWord.Add(item);
		}
		wordOutput.text = currentWord;
		wordInput.text = string.Empty;
	}

	public void FinishWordTyping()
	{
		startCounter = false;
		Invoke("ResetIsTypeDelay", 0.25f);
		currentWordBank = null;
		playerMovement.SetTargetView(null);
		timerGroup.SetActive(value: false);
		ResetTimers();
		workingWords.Clear();
		ClearUnityEvents();
		ClearEnemyHearts();
		CameraShake.instance.Add(0.5f, 0.3f, 0.2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
		CameraShake.instance.Add(0.5f, 0.3f, 0.2f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);
	}

	private void ResetIsTypeDelay()
	{
		isTyping = false;
	}

	private void SetRemainingWord(string _newString)
	{
		currDoingWord = _newString;
		wordInput.text = currDoingWord;
	}

	private void Update()
	{
		if (currentWordBank != null) CheckInput();
		if (startCounter)
		{
			// Clamped at zero so the display never shows negative time. Clearing startCounter
			// makes the timer-up events fire only once.
			currTimeLeft = Mathf.Max(currTimeLeft - Time.deltaTime, 0f);
			UpdateTimeTimer();
			if (currTimeLeft <= 0f)
			{
				startCounter = false;
				currentWordBank.onTimerUpEvent.Invoke();
				onTimerUpEvent.Invoke();
			}
		}
	}

	private void UpdateTimeTimer()
	{
		// Example: 3.27 seconds left shows as "3.3s", and the bar fill is the remaining fraction
		// of maxTime.
		timerText.text = currTimeLeft.ToString("F1") + "s";
		timeBar.fillAmount = currTimeLeft / maxTime;
	}

	private void CheckInput()
	{
		if (Input.anyKeyDown)
		{
			string inputString = Input.inputString;
			// Only a single character is handled, so several keys arriving in the same frame are
			// ignored.
			if (inputString.Length == 1)
			{
				EnterLetter(inputString);
			}
		}
	}

	private void EnterLetter(string _typedLetter)
	{
		if (IsCorrectLetter(_typedLetter))
		{
			// A correct key starts the countdown, which matters when the bank starts paused.
			startCounter = true;
			AudioManager2.instance.PlaySound("Key_Press");
			CameraShake.instance.Add(0.3f, 0.2f, 0.2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
			CameraShake.instance.Add(0.3f, 0.2f, 0.2f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);
			AddLetter();
			if (IsWordComplete())
			{
				SetCurrentWord();
			}
		}
		else if (startCounter)
		{
			AudioManager2.instance.PlaySound("Key_Wrong");
			currentWordBank.onFailLetterEvent.Invoke();
			onFailLetterEvent.Invoke();
		}
		else
		{
			AudioManager2.instance.PlaySound("Key_Wrong");
		}
	}

	private bool IsCorrectLetter(string _letter)
	{
		// Compares exactly against the lowercased word, so an uppercase key does not match.
		return _letter.ToCharArray()[0] == currentWord[currLeterIndex];
	}

	private void AddLetter()
	{
		string text = currDoingWord;
		text += letterInWord[currLeterIndex];
		SetRemainingWord(text);
		currLeterIndex++;
	}

	private bool IsWordComplete()
	{
		return currDoingWord == currentWord;
	}

	public void SetWordBank(Transform _lookObject, WordBank _wordBank)
	{
		isTyping = true;
		playerMovement.SetTargetView(_lookObject);
		currentWordBank = _wordBank;
		typeOfCombat = _wordBank.type;
		switch (typeOfCombat)
		{
		case WordBank.Type.Normal:
			maxTimePerWord = _wordBank.timePerWord;
			maxTime = maxTimePerWord;
			currTimeLeft = maxTimePerWord;
			break;
		case WordBank.Type.Flash:
			maxTimeFlash = _wordBank.maxTime;
			maxTime = maxTimeFlash;
			currTimeLeft = maxTimeFlash;
			break;
		}
		UpdateTimeTimer();
		startCounter = !_wordBank.startInPause;
		SetEnemyHearts();
		timerGroup.SetActive(value: true);
		// The bank's list is copied, so shuffling and popping leave originalWords untouched.
		workingWords.AddRange(currentWordBank.originalWords);
		Shuffle(workingWords);
		// Runs after the shuffle and before the first word is popped, so every word shown is
		// lowercase.
		ConvertToLower(workingWords);
		SetCurrentWord();
	}

	private void Shuffle(List<string> list)
	{
		// Fisher–Yates shuffle. The integer Random.Range excludes its upper bound, so index stays
		// within i to Count-1.
		for (int i = 0; i < list.Count; i++)
		{
			int index = UnityEngine.Random.Range(i, list.Count);
			string value = list[i];
			list[i] = list[index];
			list[index] = value;
		}
	}

	private void ConvertToLower(List<string> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			list[i] = list[i].ToLower();
		}
	}

	private string GetWord()
	{
		string text = string.Empty;
		if (workingWords.Count != 0)
		{
			// Pops from the end. Remove deletes the first equal string, which for duplicates still
			// removes one copy of the same word.
			text = workingWords.Last();
			workingWords.Remove(text);
		}
		return text;
	}

	private void SetEnemyHearts()
	{
		for (int i = 0; i < currentWordBank.originalWords.Count; i++)
		{
			UI_Heart uI_Heart = UnityEngine.Object.Instantiate(enemyHeartPrefab, enemyHeartHolder);
			uI_Heart.SetHeartFillAmount(1f);
			enemyHearts.Add(uI_Heart);
		}
	}

	private void ClearEnemyHearts()
	{
		for (int i = 0; i < enemyHearts.Count; i++)
		{
			UnityEngine.Object.Destroy(enemyHearts[i].gameObject);
		}
		enemyHearts.Clear();
	}

	private void UpdateHearts()
	{
		for (int i = 0; i < enemyHearts.Count; i++)
		{
			enemyHearts[i].SetHeartFillAmount(0f);
		}
		// The +1 counts the current word, which has already left workingWords. Example: 5 words,
		// first popped leaves 4, so 5 hearts are filled.
		for (int j = 0; j < workingWords.Count + 1; j++)
		{
			enemyHearts[j].SetHeartFillAmount(1f);
		}
	}

	private void ResetTimers()
	{
		maxTime = 0f;
		maxTimePerWord = 0f;
		maxTimeFlash = 0f;
		currTimeLeft = 0f;
	}

	private void ClearUnityEvents()
	{
		onCompleteEvent.RemoveAllListeners();
		onCompleteWordEvent.RemoveAllListeners();
		onFailLetterEvent.RemoveAllListeners();
		onTimerUpEvent.RemoveAllListeners();
	}
}
