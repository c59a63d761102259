/*
 * Runs the level's overall flow. Awake finds the player, the checkpoint and named child markers,
 * and collects the sprites to depth-sort; if the checkpoint was already passed, it moves the
 * player there and unpauses the listed archers. About every 0.3 s of physics time, it re-sorts
 * those sprites by the height of their Base child. CharacterStats calls GameOver, YouWin and
 * ShakeCamera, and RestartScene reloads the current scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class GameManager : MonoBehaviour {

	public GameObject _player;
	public GameObject _sorting;

	public GameObject _archerSummon;

	/// <summary>
	/// Filled once in Awake from the Graphics child of each SortingChildren child, so archers added
	/// later by SpawnArcher are not sorted.
	/// </summary>
	List<SpriteRenderer> orderedSprites = new List<SpriteRenderer>();

	float fOrderSpriteTimer;
	public float orderSpriteTimer = 0.3f;

    public Texture2D cursorTexture;
	public Image endGameBackground;
    public Image winGameBackground;
    public GameObject _restartPanel;
    public archerMove[] charactersToUnpause;
    public CameraShake _camShake;
	Color opacity = new Color(0, 0, 0, 0);
	public Transform arenaCenter;
    public Transform startBoss;

    public GameObject closeGate;

    public CheckPoint _checkPoint;

    void Awake() {
		_player = GameObject.FindGameObjectWithTag("Player");
        _checkPoint = GameObject.FindGameObjectWithTag("CheckPoint").transform.GetComponent<CheckPoint>();
        closeGate = transform.Find("CloseGate").gameObject;
		_sorting = GameObject.FindGameObjectWithTag("SortingChildren");
		_camShake = GetComponent<CameraShake>();
		arenaCenter = transform.Find("ArenaCenter");
        startBoss = transform.Find("StartBoss");
		foreach (Transform t in _sorting.transform) {
			Transform _graphics = t.Find("Graphics");
			if (_graphics) {
				orderedSprites.Add(_graphics.transform.GetComponent<SpriteRenderer>());
			}
		}

        // SetCheckPoint sets this same flag. While it is true, the player starts at the checkpoint
        // and the listed archers skip their boss-fight pause.
        if (_checkPoint.passedCheckpoint)
        {
            _player.transform.position = _checkPoint.transform.position;
            for (int i = 0; i < charactersToUnpause.Length; i++)
            {
                charactersToUnpause[i].bossFightPaused = false;
            }
        }
			_archerSummon = transform.Find("ArcherSummon").gameObject;
	}

	public void SpawnArcher() {
		GameObject _archer = (GameObject)Instantiate(Resources.Load("Prefabs/Archer"), _archerSummon.transform.position, transform.rotation);
		_archer.transform.parent = _sorting.transform;
	}

	public void GameOver() {
		Debug.Log("gameover");
		endGameBackground.gameObject.SetActive(true);
		StartCoroutine(FadeIn(1.2f));
		Invoke("RestartDialogShow", 1.8f);

		foreach (Transform _child in _sorting.transform) {
			if (_child.gameObject.tag != "Player") {
				_child.gameObject.SetActive(false);
			}
		}
	}



    void WinS()
    {
        winGameBackground.gameObject.SetActive(true);
    }

    public void YouWin() {
        Debug.Log("GAMEWIN");
        // Invoke runs on scaled time, and CharacterStats sets Time.timeScale to 0.5 when the boss
        // dies, so these 2 s and 3.2 s delays last about 4 s and 6.4 s of real time.
        Invoke("WinS", 2f);
        Invoke("RestartDialogShow", 3.2f);
    }

	public void StartBoss() {


	}

	public void RestartScene() {
		Application.LoadLevel(Application.loadedLevel);

	}

	public void SetCheckPoint() {
		_checkPoint.passedCheckpoint = true;

        for (int i = 0; i < charactersToUnpause.Length; i ++)
        {
            charactersToUnpause[i].bossFightPaused = false;
        }
	}

	public void RestartDialogShow() {
		_restartPanel.SetActive(true);

	}

	public IEnumerator FadeIn(float duration) {
		while (opacity.a < 255) {
			// Alpha grows by Time.deltaTime / duration each frame, so it reaches 1 after about
			// duration seconds.
			opacity.a += Time.deltaTime / duration;
            endGameBackground.color = opacity;
			yield return null;
		}

	}


    public IEnumerator FadeInWin(float duration)
    {
        while (opacity.a < 170)
        {
            opacity.a += Time.deltaTime / duration;
            winGameBackground.color = opacity;
            yield return null;
        }

    }

    public void ShakeCamera(float power)
    {
        _camShake.shake = power;
    }

	void OrderSprites() {

		for (int i = 0; i < orderedSprites.Count; i++) {
			if (orderedSprites[i].gameObject) {
				// Higher sprites get lower orders and are drawn behind. A Base at y 1.234 gives
				// -123 and one at y -0.5 gives 50, so the lower one draws in front.
				orderedSprites[i].sortingOrder = Mathf.RoundToInt(orderedSprites[i].gameObject.transform.parent.transform.Find("Base").transform.position.y * 100) * -1;
			}
		}
	}

	void FixedUpdate() {
		// Inside FixedUpdate, Time.deltaTime is the fixed step, so the sort runs roughly every
		// orderSpriteTimer seconds of game time rather than every step.
		fOrderSpriteTimer += Time.deltaTime;
		if (fOrderSpriteTimer > orderSpriteTimer) {
			fOrderSpriteTimer = 0;
			OrderSprites();
		}
	}
}
