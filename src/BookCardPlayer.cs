/*
 * Base page component: it plays the page's AudioSource and reports PLAY_END once playback has been
 * silent for over two seconds. Pause, Goon and Stop act on the same source and state. OnClick is
 * an empty hook for subclasses.
 */
using UnityEngine;

public class BookCardPlayer:MonoBehaviour
{
	public enum CardPlayerState
	{
		IDLE,
		PLAYING,
		PAUSE,
		PLAY_END
	}

	protected AudioSource audioSource;
	protected CardPlayerState cardPlayerState;
	protected string bookId;
    protected string name;
    protected int index;
	private float lastTime;

	public virtual void Start()
	{
        name = gameObject.name;
        audioSource = GetComponent<AudioSource>();
	}

    public virtual void Play(string bookId, int index, bool isInteract = true)
	{
        this.bookId = bookId;
        this.index = index;

        // Play can come before Unity has run Start on a newly added component, so the AudioSource
        // is fetched here too.
        if (audioSource == null)
            audioSource = GetComponent<AudioSource>();
      
        cardPlayerState = CardPlayerState.PLAYING;
        audioSource.Play();
	}

	void Update()
	{
		// lastTime holds the last frame that was not silent while PLAYING. Example: audio ends at
		// 10 s, and PLAY_END is set on the first frame after 12 s.
		if (cardPlayerState == CardPlayerState.PLAYING && !audioSource.isPlaying)
		{
			if (lastTime+2 < Time.time)
			{
				cardPlayerState = CardPlayerState.PLAY_END;
			}
		}
		else
		{
			lastTime = Time.time;
		}
	}

	public virtual CardPlayerState GetCardPlayerState()
	{
		return cardPlayerState;
	}

	public virtual void Pause()
	{
		if (audioSource != null)
		{
			audioSource.Pause();
		}
		cardPlayerState = CardPlayerState.PAUSE;
	}

	public virtual void Goon()
	{
		if (audioSource != null)
		{
			audioSource.UnPause();
		}
		cardPlayerState = CardPlayerState.PLAYING;
	}

	public virtual void Stop()
	{
		if (audioSource != null)
		{
			audioSource.Stop();
		}
		cardPlayerState = CardPlayerState.IDLE;
	}

	public virtual void OnClick(string name)
	{
	}

	public int Index
	{
		get
		{
			return index;
		}
	}
}
