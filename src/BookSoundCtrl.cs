/*
 * Plays a selected book's cover clip after a short delay and stops it on request, with all state
 * kept in static fields shared between calls. PlayCoverSound first cancels any pending timer and
 * stops the current clip, then checks the name and schedules a timer that looks up the clip and
 * plays it. StopCoverSound does the same cancel and stop without scheduling, so only the latest
 * selection can still start playing.
 */
using System;
using UnityEngine;

public class BookSoundCtrl
{
	private static AudioSource bookCoverAudioSound;

	private static string clipName;

	private static Timer timer;

	/// <summary>
	/// Delay handed to each new timer before the clip starts.
	/// </summary>
	private static float delayTime = 1f;

	public static void PlayCoverSound(string curSelectBookName)
	{
		if (BookSoundCtrl.timer != null)
		{
			BookSoundCtrl.timer.Dispose();
			BookSoundCtrl.timer = null;
		}
		// The source comes from SoundManager and may since be playing another clip, so it is
		// stopped only while its clip name still matches the one recorded here.
		if (BookSoundCtrl.bookCoverAudioSound != null && BookSoundCtrl.bookCoverAudioSound.isPlaying && BookSoundCtrl.bookCoverAudioSound.clip.name == BookSoundCtrl.clipName)
		{
			BookSoundCtrl.bookCoverAudioSound.Stop();
		}
		try
		{
			// Parsing only validates the name; a name such as "abc" returns here with the old clip
			// already stopped and no timer created.
			int.Parse(curSelectBookName);
		}
		catch (System.Exception)
		{
			return;
		}
		BookSoundCtrl.timer = Singleton<TimerMgr>.Instance.CreateTimer(true, BookSoundCtrl.delayTime, true, false);
		
		BookSoundCtrl.timer.AddListener(delegate(Timer timerObj, float time)
		{
			int bookId = int.Parse(curSelectBookName);
			// Ids of 200000 and above are lowered by 100000 before lookup: 200123 looks up 100123,
			// while 150000 is used unchanged.
			BookFMInfo bookFMInfoById = Singleton<BookFMLoader>.Instance.FindBookFMInfoById(bookId < 200000 ? bookId : bookId - 100000);
			if (bookFMInfoById == null || bookFMInfoById.Clip == null)
			{
				return;
			}
			// Recorded so later stop calls can tell this clip apart from others on the same
			// source.
			BookSoundCtrl.clipName = bookFMInfoById.Clip.name;
			BookSoundCtrl.bookCoverAudioSound = SoundManager.Instance.GetAudioSound();
			BookSoundCtrl.bookCoverAudioSound.clip = bookFMInfoById.Clip;
			BookSoundCtrl.bookCoverAudioSound.volume = 1f;
			BookSoundCtrl.bookCoverAudioSound.loop = false;
			BookSoundCtrl.bookCoverAudioSound.Play();
		});
	}

	public static void StopCoverSound()
	{
		// Stops first, then disposes the timer so a still-pending delayed clip cannot start
		// afterwards.
		if (BookSoundCtrl.bookCoverAudioSound != null && BookSoundCtrl.bookCoverAudioSound.isPlaying && BookSoundCtrl.bookCoverAudioSound.clip.name == BookSoundCtrl.clipName)
		{
			BookSoundCtrl.bookCoverAudioSound.Stop();
		}
		if (BookSoundCtrl.timer != null)
		{
			BookSoundCtrl.timer.Dispose();
			BookSoundCtrl.timer = null;
		}
	}

	private static bool IsInt(string oText)
	{
		bool result;
		try
		{
			System.Convert.ToInt32(oText);
			result = true;
		}
		catch
		{
			result = false;
		}
		return result;
	}
}
