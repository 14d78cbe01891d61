/*
 * Runs the two-player repair round loop. Player one clears a random set of arrows with WASD and
 * each correct key is recorded. Ending the turn reverses that record into the static
 * ExpectedInputs, which player two must then match with the arrow keys. OnPlayerTwoTurnEnd calls
 * OnRoundEnd, which counts the repaired object, raises difficulty, picks a new object type,
 * respawns arrows and refills the timer. A wrong key, a second space press or an empty timer calls
 * SetGameOver, and Return then reloads the scene. CurrentAssembleObjectType is static because
 * PlayerTwoController reads it to pick sprites.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// PlayerTwoController finds a type's position in PlayerTwoSpritesListTypes to choose its sprites,
/// so the numeric values here are not used as indexes.
/// </summary>
public enum AssembleObjectType
{
    Chair = 0,
    Car = 1,
    Heart = 2,
    Vase = 3,
    Shoes = 4,
    Robot = 5,
    Code = 6
}

public class GameController : MonoBehaviour
{
    private PlayerOneController _playerOneController;
    private PlayerTwoController _playerTwoController;
    private bool _playerOneActivity;
    private bool _playerTwoActivity;
    public int Difficulty
    {
        get { return _difficulty; }
        private set { }
    }
    
    [HideInInspector]
    public List<KeyCode> PlayerOneInputs;
    [HideInInspector]
    public static List<KeyCode> ExpectedInputs;
    [HideInInspector]
    public static AssembleObjectType CurrentAssembleObjectType;

    /// <summary>
    /// Parallel to MissingPiecePrefabs: the same random index picks both the type and the prefab,
    /// so the two lists must have the same order and length.
    /// </summary>
    public List<AssembleObjectType> MissingPiecePrefabTypes;
    public List<GameObject> MissingPiecePrefabs;
    private GameObject SelectedMissingPiece;
    public Animator PlayerOnePanel;
    public Animator PlayerTwoPanel;
    
    public GameObject GameOverScreen;
    public Text GameOverScreenLostPlayer;
    public Text GameOverScreenScore;

    public AudioClip RoundEndSound;
    
    public Slider TimeSlider;
    
    private int _repairedObjects;
    private int _difficulty;
    private bool _isGameOver;
    private bool _isPlayerOneLost;
    private bool _timedOut;
    private float _time;
    /// <summary>
    /// Grows every physics step and is never reset, so the timer drains faster as a game goes on.
    /// </summary>
    private float _timeDropDelta;
    private int _health;

    private void Awake()
    {
        _difficulty = 1;
        GameOverScreen.SetActive(false);
        _isGameOver = false;
        _time = 100;
        _timeDropDelta = 0.02f;
        _playerOneController = GameObject.FindGameObjectWithTag("PlayerOneController").GetComponent<PlayerOneController>();
        _playerTwoController = GameObject.FindGameObjectWithTag("PlayerTwoController").GetComponent<PlayerTwoController>();
        
        // Random.Range with ints excludes the upper bound, so with 7 prefabs the index runs from 0
        // to 6.
        var randomType = Random.Range(0, MissingPiecePrefabs.Count);
        CurrentAssembleObjectType = MissingPiecePrefabTypes[randomType];
        SelectedMissingPiece = Instantiate(MissingPiecePrefabs[randomType], _playerOneController.transform);
        SelectedMissingPiece.SetActive(false);
        
        Debug.Log(CurrentAssembleObjectType.ToString());
    }

    /// <summary>
    /// The two panels always get opposite "active" values. The controllers' input flags are set by
    /// the callers afterwards.
    /// </summary>
    public void SetPlayerOneActivity(bool activity)
    {
        _playerOneActivity = activity;
        _playerTwoActivity = !activity;
        PlayerOnePanel.SetBool("active", _playerOneActivity);
        PlayerTwoPanel.SetBool("active", _playerTwoActivity);
    }

    public void MissingPieceRevealed()
    {
        _playerOneController.PlayerOneGameObject.SetActive(false);
        SelectedMissingPiece.SetActive(true);
    }

    /// <summary>
    /// The roles are swapped before the expected list is built, so player two only starts taking
    /// keys once the list is ready.
    /// </summary>
    public void OnPlayerOneTurnEnd()
    {
        SetPlayerOneActivity(false);
        _playerOneController.IsPlayerOneActive = _playerOneActivity;
        _playerTwoController.IsPlayerTwoActive = _playerTwoActivity;
        CreateExpectedList();
    }

    public void OnPlayerTwoTurnEnd()
    {
        _playerTwoController.PlayerTwoGameObject.SetActive(false);
        SelectedMissingPiece.SetActive(false);
        SetPlayerOneActivity(true);
        _playerOneController.IsPlayerOneActive = _playerOneActivity;
        _playerTwoController.IsPlayerTwoActive = _playerTwoActivity;
        OnRoundEnd();
    }

    public void OnRoundEnd()
    {
        // ExpectedInputs and PlayerOneInputs are the same list object, so the two Clear calls
        // clear one list.
        ExpectedInputs.Clear();
        PlayerOneInputs.Clear();
        _playerOneController.OnRoundEnd();
        _playerTwoController.OnRoundEnd();
        _repairedObjects++;
        Destroy(SelectedMissingPiece);
        
        // Difficulty rises after the 5th, 10th, 15th repair and so on. For example, at 5 repairs 5
        // % 5 == 0 and difficulty goes from 1 to 2.
        if (_repairedObjects % 5 == 0)
        {
            _difficulty++;
        }
        
        Debug.Log(_difficulty);
        
        // The type is set before SpawnRandomArrows runs, because that call leads to
        // PlayerTwoController reading CurrentAssembleObjectType for its sprite.
        var randomType = Random.Range(0, MissingPiecePrefabs.Count);
        CurrentAssembleObjectType = MissingPiecePrefabTypes[randomType];
        SelectedMissingPiece = Instantiate(MissingPiecePrefabs[randomType], _playerOneController.transform);
        SelectedMissingPiece.SetActive(false);
        
        _playerOneController.SpawnRandomArrows();
        _playerOneController.PlayerOneGameObject.SetActive(true);
        _playerTwoController.PlayerTwoGameObject.SetActive(true);
        _time = 100;
        
        AudioSource.PlayClipAtPoint(RoundEndSound, transform.position);
    }

    /// <summary>
    /// Player two must enter the keys in reverse order. If player one recorded W, A, D, player two
    /// is expected to enter D, A, W.
    /// </summary>
    private void CreateExpectedList()
    {
        // ExpectedInputs becomes the same reversed list as PlayerOneInputs, so player two's
        // RemoveAt also empties PlayerOneInputs.
        PlayerOneInputs.Reverse();
        ExpectedInputs = PlayerOneInputs;
    }

    public void PassSpawnedArrowsToPlayerTwo(List<GameObject> spawnedArrows)
    {
        _playerTwoController.SetSpawnedArrowsList(spawnedArrows);
    }

    /// <summary>
    /// 0 means player one lost, 1 means player two lost and 2 means the timer ran out. Any other
    /// value keeps the previous flags.
    /// </summary>
    public void SetGameOver(int lostSide)
    {
        if (lostSide == 0)
        {
            _isPlayerOneLost = true;
        }

        if (lostSide == 1)
        {
            _isPlayerOneLost = false;
        }

        if (lostSide == 2)
        {
            _timedOut = true;
        }

        TimeSlider.gameObject.SetActive(false);
        GameOver();
    }

    void GameOver()
    {
        GameOverScreen.SetActive(true);

        if (_isPlayerOneLost)
        {
            GameOverScreenLostPlayer.text = "Player One Lost!";
        }

        if (!_isPlayerOneLost)
        {
            GameOverScreenLostPlayer.text = "Player Two Lost!";
        }

        // Checked last, so a timeout message replaces either player's message.
        if (_timedOut)
        {
            GameOverScreenLostPlayer.text = "Time run out!";
        }

        GameOverScreenScore.text = "You repaired " + _repairedObjects.ToString() + " objects.";

        _isGameOver = true;
        // Neither player takes keys under the game over screen.
        _playerOneController.IsPlayerOneActive = false;
        _playerTwoController.IsPlayerTwoActive = false;
    }

    private void Start()
    {
        _playerOneController.SpawnRandomArrows();
        SetPlayerOneActivity(true);
        _playerOneController.IsPlayerOneActive = _playerOneActivity;
        _playerTwoController.IsPlayerTwoActive = _playerTwoActivity;
        _repairedObjects = 0;
    }

    private void Update()
    {
        // Reloading the scene is the only restart path. Return does nothing until the game is
        // over.
        if (_isGameOver == true && Input.GetKeyDown(KeyCode.Return))
        {
            SceneManager.LoadScene("GameScene");
        }

        if (_isGameOver == false && _time <= 0)
        {
            SetGameOver(2);
        }
    }

    private void FixedUpdate()
    {
        // Runs at a fixed rate. The first step removes 0.02, the next 0.0203, the next 0.0206, so
        // a full 100 lasts fewer steps each time.
        _time -= _timeDropDelta;
        _timeDropDelta += 0.0003f;
        TimeSlider.value = _time;
    }
}
