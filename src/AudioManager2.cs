/*
 * Creates one child GameObject with an AudioSource for each entry in the serialized sounds array
 * at Start, gives that source to its Sound, and routes it to the sfx mixer group. Other scripts
 * reach the component through the static instance and play, stop or repitch a sound by name. Each
 * lookup scans the array in order and acts on the first match. PlaySound_Local also moves that
 * sound's source to a world point and sets its distances, but only when the point lies within the
 * maximum distance of the player.
 */
using UnityEngine.Audio;
using UnityEngine;

public class AudioManager2 : MonoBehaviour
{
	#region Singleton
	/// <summary>
	/// Assigned in Awake with no check for duplicates, so the last AudioManager2 to wake becomes
	/// the instance.
	/// </summary>
	public static AudioManager2 instance;

	private void Awake()
	{
		instance = this;
	}
	#endregion

	public AudioMixerGroup sfxMixer;

	[SerializeField] Sound[] sounds;

	Transform playerTrans;

	// Start is called before the first frame update
	void Start()
	{
		// playerTrans is only assigned when a PlayerGarden instance already exists at Start, and
		// PlaySound_Local reads its position.
		if (PlayerGarden.instance)
		{
			playerTrans = PlayerGarden.instance.transform;
		}

		for (int i = 0; i < sounds.Length; i++)
		{
			// For example, index 0 named "Hit" gives a child called "Sound_0_Hit".
			GameObject _go = new GameObject("Sound_" + i + "_" + sounds[i].name);
			_go.transform.SetParent(this.transform);

			AudioSource _source = _go.AddComponent<AudioSource>();
			sounds[i].SetSource(_source);
			// A spatialBlend of 1 makes the source fully 3D, and linear rolloff fades it between
			// minDistance and maxDistance.
			if (sounds[i].spatialSound)
			{
				_source.spatialBlend = 1;
				_source.rolloffMode = AudioRolloffMode.Linear;
			}

			_source.outputAudioMixerGroup = sfxMixer;
		}
	}

	public void PlaySound(string _name)
	{
		for (int i = 0; i < sounds.Length; i++)
		{
			// The name match is exact and case-sensitive, and the method returns on the first hit,
			// so a later entry with the same name is never played.
			if (sounds[i].name == _name)
			{
				sounds[i].Play();
				return;
			}
		}

		Debug.LogWarning("AudioManager: Sound not found in list, " + _name);
	}

	public void PlaySound_Local(string _name, Vector3 _pos, float _distanceMin, float _distanceMax)
	{
		// Squared lengths avoid a square root. With a maximum distance of 15 the limit is 225, so
		// a point 10 units away (100) plays. A point farther away is skipped without any warning.
		if ((_pos - playerTrans.position).sqrMagnitude < _distanceMax * _distanceMax)
		{
			for (int i = 0; i < sounds.Length; i++)
			{
				if (sounds[i].name == _name)
				{
					var _source = sounds[i].source;
					// Each Sound has a single source, so a later local call moves it even if an
					// earlier play has not finished.
					_source.transform.position = _pos;
					_source.minDistance = _distanceMin;
					_source.maxDistance = _distanceMax;
					sounds[i].Play();
					return;
				}
			}

			Debug.LogWarning("AudioManager: Sound not found in list, " + _name);
		}
	}

	public void PlaySound_Pitch(string _name, float _addPitch)
	{
		for (int i = 0; i < sounds.Length; i++)
		{
			if (sounds[i].name == _name)
			{
				// The pitch offset adds up across calls: three calls with 0.1 raise the pitch by
				// 0.3 until ResetSound_Pitch restores originalPitch.
				sounds[i].pitch += _addPitch;
				sounds[i].Play();
				return;
			}
		}

		Debug.LogWarning("AudioManager: Sound not found in list, " + _name);
	}

	/// <summary>
	/// Unlike the other lookups, this one logs nothing when the name is missing.
	/// </summary>
	public void ResetSound_Pitch(string _name)
	{
		for (int i = 0; i < sounds.Length; i++)
		{
			if (sounds[i].name == _name)
			{
				sounds[i].pitch = sounds[i].originalPitch;
				return;
			}
		}
	}

	public void StopSound(string _name)
	{
		for (int i = 0; i < sounds.Length; i++)
		{
			if (sounds[i].name == _name)
			{
				sounds[i].Stop();
				return;
			}
		}

		Debug.LogWarning("AudioManager: Sound not found in list, " + _name);
	}

}
