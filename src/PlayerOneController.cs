/*
 * Runs player one's turn. SpawnRandomArrows places arrow objects around player one's sprite and
 * hands the same list to player two. While the turn is active, a WASD key removes a matching arrow
 * and records the key in GameController.PlayerOneInputs, and a key with no matching arrow ends the
 * game. Once every arrow is gone, the missing piece is revealed and a space press ends the turn.
 * GameController sets IsPlayerOneActive and calls OnRoundEnd and SpawnRandomArrows between rounds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerOneController : MonoBehaviour
{
    [HideInInspector]
    public bool IsPlayerOneActive;
    
    public List<Sprite> PlayerOneSpritesList;
    
    public GameObject PlayerOneUpArrowPrefab;
    public GameObject PlayerOneDownArrowPrefab;
    public GameObject PlayerOneRightArrowPrefab;
    public GameObject PlayerOneLeftArrowPrefab;

    public GameController GameController;

    public GameObject PlayerOneSpaceReady;
    
    [HideInInspector]
    public GameObject PlayerOneGameObject;

    private SpriteRenderer _playerOneGameObjectSpriteRenderer;
    
    /// <summary>
    /// Player one's own arrows. Player two receives a reference to this list, but it makes clones
    /// of the arrows rather than keeping the list.
    /// </summary>
    private List<GameObject> _spawnedArrowsList;
    private bool _spacePressed;
    /// <summary>
    /// Counts correct keys this round and selects which sprite to show.
    /// </summary>
    private int _lastSpriteNumber;

    // Start is called before the first frame update
    void Start()
    {
        _spawnedArrowsList = new List<GameObject>();
        PlayerOneGameObject = GameObject.FindGameObjectWithTag("PlayerOne");
        PlayerOneGameObject.transform.position = new Vector2(-9, 0);
        _playerOneGameObjectSpriteRenderer = PlayerOneGameObject.GetComponent<SpriteRenderer>();
        _playerOneGameObjectSpriteRenderer.sprite = PlayerOneSpritesList[0];
        _spacePressed = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (IsPlayerOneActive == true)
        {
            if (Input.GetKeyDown(KeyCode.W))
            {
                HandleDirectionKey("UpArrow", KeyCode.W);
            }
            if (Input.GetKeyDown(KeyCode.S))
            {
                HandleDirectionKey("DownArrow", KeyCode.S);
            }
            if (Input.GetKeyDown(KeyCode.D))
            {
                HandleDirectionKey("RightArrow", KeyCode.D);
            }
            if (Input.GetKeyDown(KeyCode.A))
            {
                HandleDirectionKey("LeftArrow", KeyCode.A);
            }

            // Runs every active frame while no arrows remain, so MissingPieceRevealed is called
            // repeatedly and _spacePressed keeps being reset to false.
            if (!_spawnedArrowsList.Any())
            {
                PlayerOneSpaceReady.SetActive(true);
                GameController.MissingPieceRevealed();
                _spacePressed = false;
            }

            if (Input.GetKeyDown(KeyCode.Space))
            {
                // One early space press while arrows remain only sets _spacePressed. A second
                // press before the list empties ends the game, because the flag is only reset once
                // the arrows are cleared.
                if (PlayerOneSpaceReady.activeInHierarchy == true && _spacePressed == false)
                {
                    GameController.OnPlayerOneTurnEnd();
                    PlayerOneSpaceReady.SetActive(false);
                }
                else if (_spacePressed == true)
                {
                    GameController.SetGameOver(0);
                }
                _spacePressed = true;
            }
        }
    }

    /// <summary>
    /// Any arrow with the matching tag counts, so the keys can be pressed in any order. Only the
    /// order of presses is recorded for player two.
    /// </summary>
    private void HandleDirectionKey(string tag, KeyCode keycode)
    {
        if (_spawnedArrowsList.Any(x => x.CompareTag(tag)))
        {
            GameController.PlayerOneInputs.Add(keycode);
            GameObject arrow = _spawnedArrowsList.FirstOrDefault(x => x.CompareTag(tag));
            Destroy(arrow);
            _spawnedArrowsList.Remove(arrow);
            // With 4 arrows, the first two keys show sprites 1 and 2. The third key changes
            // nothing because 3 is not below 3. The fourth key empties the list and shows sprite
            // 3.
            _lastSpriteNumber += 1;
            if (!_spawnedArrowsList.Any())
            {
                _playerOneGameObjectSpriteRenderer.sprite = PlayerOneSpritesList[3];
            }
            else if (_lastSpriteNumber < 3)
            {
                _playerOneGameObjectSpriteRenderer.sprite = PlayerOneSpritesList[_lastSpriteNumber];
            }
        }
        else
        {
            GameController.SetGameOver(0);
        }
    }

    public void OnRoundEnd()
    {
        _spawnedArrowsList.Clear();
        _spacePressed = false;
    }

    /// <summary>
    /// Depends on Start having set PlayerOneGameObject and the arrow list.
    /// </summary>
    public void SpawnRandomArrows()
    {
        // The upper bound is exclusive, so difficulty 1 gives 1 to 3 arrows and difficulty 2 gives
        // 2 to 4.
        var number = Random.Range(GameController.Difficulty, GameController.Difficulty + 3);
        int insertedUpArrow = 0;
        int insertedDownArrow = 0;
        int insertedRightArrow = 0;
        int insertedLeftArrow = 0;
        
        while (number > 0)
        {
            var randomValue = Random.value;
            var playerPosition = PlayerOneGameObject.transform.position;

            // Random.value splits into quarters for up, down, right and left. Each direction holds
            // at most 4 arrows, and a draw for a full direction adds nothing and the loop tries
            // again.
            if (randomValue < 0.25f && insertedUpArrow < 4)
            {
                GameObject upArrow = Instantiate(PlayerOneUpArrowPrefab);
                // Arrows of one direction stack outward, so up arrows sit 5, 6, 7 and 8 units
                // above the player.
                upArrow.transform.position = new Vector3(playerPosition.x, playerPosition.y + 5 + insertedUpArrow, 0f);
                upArrow.transform.parent = PlayerOneGameObject.transform;
                _spawnedArrowsList.Add(upArrow);
                insertedUpArrow++;
                number--;
            } 
            else if (0.25f <= randomValue && randomValue < 0.5f && insertedDownArrow < 4)
            {
                GameObject downArrow = Instantiate(PlayerOneDownArrowPrefab);
                downArrow.transform.position = new Vector3(playerPosition.x, playerPosition.y - 5 - insertedDownArrow, 0f);
                downArrow.transform.parent = PlayerOneGameObject.transform;
                _spawnedArrowsList.Add(downArrow);
                insertedDownArrow++;
                number--;
            }
            else if (0.5f <= randomValue && randomValue < 0.75f && insertedRightArrow < 4)
            {
                GameObject rightArrow = Instantiate(PlayerOneRightArrowPrefab);
                rightArrow.transform.position = new Vector3(playerPosition.x+5 + insertedRightArrow, playerPosition.y, 0f);
                rightArrow.transform.parent = PlayerOneGameObject.transform;
                _spawnedArrowsList.Add(rightArrow);
                insertedRightArrow++;
                number--;
            }
            else if (0.75f <= randomValue && insertedLeftArrow < 4)
            {
                GameObject leftArrow = Instantiate(PlayerOneLeftArrowPrefab);
                leftArrow.transform.position = new Vector3(playerPosition.x-5 - insertedLeftArrow, playerPosition.y, 0f);
                leftArrow.transform.parent = PlayerOneGameObject.transform;
                _spawnedArrowsList.Add(leftArrow);
                insertedLeftArrow++;
                number--;
            }
        }

        // Passed after all arrows are placed, so player two clones the full set with their final
        // positions.
        GameController.PassSpawnedArrowsToPlayerTwo(_spawnedArrowsList);
        _lastSpriteNumber = 0;
        _playerOneGameObjectSpriteRenderer.sprite = PlayerOneSpritesList[0];
    }
}
