/*
 * Runs player two's turn. It receives clones of player one's arrows, which stay hidden for 0.4
 * seconds and then appear faded. Player two presses the arrow keys, and each key must equal the
 * first entry of GameController.ExpectedInputs, which holds player one's keys in reverse. A
 * correct key removes that entry, turns one matching arrow fully opaque and advances the object's
 * repair sprite. A wrong key ends the game. When the arrows are used up, a space press hands
 * control back through OnPlayerTwoTurnEnd.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerTwoController : MonoBehaviour
{
    [HideInInspector]
    public bool IsPlayerTwoActive;
    
    public List<AssembleObjectType> PlayerTwoSpritesListTypes;
    
    public List<Sprite> PlayerTwoSpritesList;

    [HideInInspector] 
    public GameObject PlayerTwoGameObject;
    
    private SpriteRenderer _playerTwoGameObjectSpriteRenderer;

    public GameObject PlayerTwoSpaceReady;
    
    /// <summary>
    /// Holds clones owned by this controller, which are children of PlayerTwoGameObject.
    /// </summary>
    private List<GameObject> _spawnedArrowsList;

    private List<GameObject> _deactivateArrowsList;

    public GameController GameController;
    

    private bool _spacePressed;

    private int _lastSpriteNumber;

    void Start()
    {
        
        PlayerTwoGameObject = GameObject.FindGameObjectWithTag("PlayerTwo");
        PlayerTwoGameObject.transform.position = new Vector2(9, 0);
        _playerTwoGameObjectSpriteRenderer = PlayerTwoGameObject.GetComponent<SpriteRenderer>();
        StartCoroutine(InitializePlayerTwoSprite(0.4f));
        _spacePressed = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (IsPlayerTwoActive == true)
        {
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                // Arrow keys are translated to the WASD codes player one recorded, so they can be
                // compared directly with ExpectedInputs.
                HandleDirectionKey("UpArrow", KeyCode.W);
            }
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                HandleDirectionKey("DownArrow", KeyCode.S);
            }
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                HandleDirectionKey("RightArrow", KeyCode.D);
            }
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                HandleDirectionKey("LeftArrow", KeyCode.A);
            }

            if (!_spawnedArrowsList.Any())
            {
                PlayerTwoSpaceReady.SetActive(true);
                _spacePressed = false;
            }

            if (Input.GetKeyDown(KeyCode.Space))
            {
                if (PlayerTwoSpaceReady.activeInHierarchy == true && _spacePressed == false)
                {
                    GameController.OnPlayerTwoTurnEnd();
                    PlayerTwoSpaceReady.SetActive(false);
                }
                else if (_spacePressed == true)
                {
                    GameController.SetGameOver(1);
                }
                _spacePressed = true;
            }
        }
    }

    private void HandleDirectionKey(string tag, KeyCode keycode)
    {
        // An empty list also ends the game, so any direction key pressed after the last match
        // counts as a loss.
        if(GameController.ExpectedInputs.Count != 0 && GameController.ExpectedInputs[0] == keycode)
        {
            GameController.ExpectedInputs.RemoveAt(0);
            // Only order is checked against ExpectedInputs, so the first remaining clone with the
            // tag is the one marked done.
            GameObject arrow = _spawnedArrowsList.FirstOrDefault(x => x.CompareTag(tag));
            arrow.transform.parent = PlayerTwoGameObject.transform;
            Color color = arrow.GetComponent<SpriteRenderer>().color;
            arrow.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, 1f);
            _spawnedArrowsList.Remove(arrow);
            _lastSpriteNumber += 1;
            if (!_spawnedArrowsList.Any())
            {
                
                // Each object type owns four consecutive sprites. For a type at position 2 the
                // sprites are 8 to 11, and finishing all arrows shows 2*4+3 = 11.
                _playerTwoGameObjectSpriteRenderer.sprite = PlayerTwoSpritesList[PlayerTwoSpritesListTypes.IndexOf(GameController.CurrentAssembleObjectType) * 4 + 3];
            }
            else if (_lastSpriteNumber < 3)
            {
                _playerTwoGameObjectSpriteRenderer.sprite = PlayerTwoSpritesList[PlayerTwoSpritesListTypes.IndexOf(GameController.CurrentAssembleObjectType) * 4 + _lastSpriteNumber];
            }
        }
        else
        {
            GameController.SetGameOver(1);
        }
    }

    public void OnRoundEnd()
    {
        // Destroy takes effect at the end of the frame, so childCount stays the same while the
        // loop runs and every clone is removed.
        for (int i = 0; i < PlayerTwoGameObject.transform.childCount; i++)
        {
            Transform child = PlayerTwoGameObject.transform.GetChild(i);
            Destroy(child.gameObject);
        }
        _spawnedArrowsList.Clear();
    }

    public void SetSpawnedArrowsList(List<GameObject> list)
    {
        // The lists are created here because this can run before Start.
        if (_spawnedArrowsList == null)
        {
            _spawnedArrowsList = new List<GameObject>();
        }
        
        if (_deactivateArrowsList == null)
        {
            _deactivateArrowsList = new List<GameObject>();
        }

        foreach (var gameobject in list)
        {
            GameObject clone = Instantiate(gameobject, PlayerTwoGameObject.transform);
            clone.transform.parent = PlayerTwoGameObject.transform;
            // Hidden at first. InitializeArrowSprites shows each clone after 0.4 seconds at 40%
            // opacity.
            clone.SetActive(false);
            StartCoroutine(InitializeArrowSprites(0.4f, clone));
            _spawnedArrowsList.Add(clone);
        }
        
        // Delayed by the same 0.4 seconds, and it reads CurrentAssembleObjectType when it fires,
        // so it shows the new round's object.
        StartCoroutine(InitializePlayerTwoSprite(0.4f));
        _lastSpriteNumber = 0;
    }

    IEnumerator InitializePlayerTwoSprite(float time)
    {
        
        yield return new WaitForSeconds(time);
        // Index type*4 is the first of the type's four sprites, the unrepaired state.
        _playerTwoGameObjectSpriteRenderer.sprite = PlayerTwoSpritesList[PlayerTwoSpritesListTypes.IndexOf(GameController.CurrentAssembleObjectType) * 4];
    }
    
    IEnumerator InitializeArrowSprites(float time, GameObject arrow)
    {
        yield return new WaitForSeconds(time);
        arrow.SetActive(true);
        Color color = arrow.GetComponent<SpriteRenderer>().color;
        arrow.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, 0.4f);
    }
}
