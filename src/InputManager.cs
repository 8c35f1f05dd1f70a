/*
 * Turns single-pointer input into three gesture kinds and routes them to the player, camera and
 * building systems. Each Update, when input is not blocked and the game is running and unpaused,
 * the mouse path or the touch path classifies the press as Touch, Hold or Swipe in
 * CurrentInputType, and a shared switch then dispatches it. A press that begins over UI clears
 * _allowInput so that its release is swallowed. A Hold pans the camera every frame until release,
 * while Touch and Swipe act once and reset. DelayedFreeTouch lifts BlockInput and the GUI flag
 * after a short delay.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance's Awake; the static TutorialFlag and other scripts reach this
    /// component through it.
    /// </summary>
    public static InputManager Shared;
    public PlayerMovement PlayerMovement;
    public Transform MainCamera;
    /// <summary>
    /// Seconds; a release counts as a swipe only if it comes sooner than this after the press
    /// began.
    /// </summary>
    public float MaxSwipeTime = 0.5f;
    /// <summary>
    /// Screen distance the pointer must travel between press and release for a swipe; shorter moves
    /// become a Touch.
    /// </summary>
    public float MinSwipeDistance = 50;
    /// <summary>
    /// Seconds a press must have lasted, on a moved or stationary frame, before it is classified as
    /// a Hold.
    /// </summary>
    public float MinTimeToTouch;
    /// <summary>
    /// Nothing until classified, then Touch, Hold or Swipe; ResetInputs returns it to Nothing.
    /// </summary>
    public InputType CurrentInputType;
    public SwipeDirection SwipeDirection;
    /// <summary>
    /// While true, Update does no input processing at all; DelayedFreeTouch clears it.
    /// </summary>
    public bool BlockInput = false;
    /// <summary>
    /// Set from outside through InputIsOverGUI; while true, every new press is treated as starting
    /// on UI.
    /// </summary>
    public bool InputOverGUI;
    private float _fingerStartTime;
    private Vector2 _fingerStartPosition;
    private Vector3 _fingerLastPosition;
    /// <summary>
    /// False from a press that started over UI until that press is released; meanwhile it blocks
    /// Hold and player movement.
    /// </summary>
    private bool _allowInput = true;
    /// <summary>
    /// Set when a press begins while tutorial step 7 is showing; nothing in this class clears it.
    /// </summary>
    private bool _tutorialFlag;

    /// <summary>
    /// Start position of the current press with z fixed at 3, the same z given to the last position
    /// on hold and tap.
    /// </summary>
    public Vector3 InitialTouchPosition
    {
        get
        {
            Vector3 pos = _fingerStartPosition;
            pos.z = 3;
            return pos;
        }

    }

    /// <summary>
    /// Set at press start, on every Hold frame and on a Touch release; a swipe leaves it at the
    /// press start position.
    /// </summary>
    public Vector3 CurrentTouchPosition
    {
        get { return _fingerLastPosition; }
    }

    /// <summary>
    /// Static shortcut that needs Shared to be set, so an InputManager must already have run Awake.
    /// </summary>
    public static bool TutorialFlag
    {
        get
        {
            return Shared._tutorialFlag;
        }
    }

    /// <summary>
    /// A second instance destroys its GameObject and leaves Shared to the first.
    /// </summary>
    void Awake()
    {
        if (Shared != null)
        {
            Destroy(this.gameObject);
            return;
        }
        Shared = this;
        // With multi-touch off, Unity reports at most one touch, so the loop in ProcessTouchInput
        // normally sees a single finger.
        Input.multiTouchEnabled = false;
    }

	void Update ()
	{
	    if (!BlockInput && GameManager.IsRunning && !GameManager.IsPaused)
	    {
            // The mouse path is used only when running in the macOS editor; every other platform
            // goes through touch.
            if (Application.platform == RuntimePlatform.OSXEditor)
            {
                ProcessMouseInput();
            }
            else
            {
                    ProcessTouchInput();
            }
	    }
	}

    public void InputIsOverGUI(bool status)
    {
        InputOverGUI = status;
    }

    void ProcessTouchInput()
    {
         // The early returns inside this loop also skip the dispatch switch at the end, so a frame
         // that resets dispatches nothing.
         for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            //detectar momento em que o toque foi começado
            if (touch.phase == TouchPhase.Began)
            {
                // A press on UI is marked so its release only re-enables input, and any gesture in
                // progress is dropped.
                if (InputOverGUI || EventSystem.current.IsPointerOverGameObject())
                {
                    _allowInput = false;
                    ResetInputs();
                    return;
                }

                //tutorial
                if (TutorialSystem.Shared.ShowTutorial && TutorialSystem.Shared.CurrentTutorial == 7)
                {
                    _tutorialFlag = true;
                }

                // Start time and position feed both the Hold timer and the swipe time and distance
                // tests at release.
                _fingerStartTime = Time.time;
                _fingerStartPosition = touch.position;
                _fingerLastPosition = touch.position;
            }

            if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
            {

                //verificar quanto tempo o dedo permaneceu sobre o chão
                float gestureTime = Time.time - _fingerStartTime;

                // Pressed longer than MinTimeToTouch becomes a Hold, which suppresses tap and
                // swipe on release. With MinTimeToTouch at 0, almost any press with a frame in
                // between turns into a Hold; a touch that began on UI never does, so its release
                // re-enables input.
                if (_allowInput && gestureTime > MinTimeToTouch)
                {
                    // The Hold keeps tracking the finger every frame, giving the latest position
                    // while panning.
                    _fingerLastPosition = touch.position;
                    _fingerLastPosition.z = 3;
                    CurrentInputType = InputType.Hold;
                }
            }
            //verificar que o toque foi terminado
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                // A Hold already acted during the press, so its release does nothing but reset.
                if (CurrentInputType == InputType.Hold)
                {
                    ResetInputs();
                    return;
                }

                //verifica se o player deveria ter sido movido
                if (!_allowInput)
                {
                    _allowInput = true;
                    ResetInputs();
                    return;
                }

                // Reached only when no Hold was recorded during the press.
                if (CurrentInputType == InputType.Nothing)
                {
                    //caso tenha sido um toque curto, verificar se o tempo de movimentação não foi muito grande
                    //e se houve uma distancia mínima da movimentação
                    float gestureTime = Time.time - _fingerStartTime;

                    float gestureDistance = (touch.position - _fingerStartPosition).magnitude;

                    // Example with the defaults: a press at (100,100) released at (180,120) after
                    // 0.2 s travels about 82.5 > 50 in under 0.5 s, so it is a swipe. Anything
                    // slower or shorter becomes a Touch at the release point.
                    if (gestureTime < MaxSwipeTime && gestureDistance > MinSwipeDistance)
                    {
                        CurrentInputType = InputType.Swipe;
                        var swipe = touch.position - _fingerStartPosition;
                        Vector2 direction = Vector2.zero;
                        // Ties between |x| and |y| fall to the vertical axis. Positive x, a move
                        // toward the right of the screen, is stored as SwipeDirection.Left and
                        // negative x as Right; positive y is Up and negative y is Down.
                        if (Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y))
                        {
                            direction = Vector2.right*Mathf.Sign(swipe.x);
                            if (direction.x > 0)
                            {
                                SwipeDirection = SwipeDirection.Left;
                            }
                            else if (direction.x < 0)
                            {
                                SwipeDirection = SwipeDirection.Right;
                            }
                        }
                        else
                        {
                            direction = Vector2.up*Mathf.Sign(swipe.y);
                            if (direction.y > 0)
                            {
                                SwipeDirection = SwipeDirection.Up;
                            }
                            else if (direction.y < 0)
                            {
                                SwipeDirection = SwipeDirection.Down;
                            }
                        }
                    }
                    else
                    {
                        // The release point becomes the target for the build-mode raycast and for
                        // player movement.
                        _fingerLastPosition = touch.position;
                        _fingerLastPosition.z = 3;
                        CurrentInputType = InputType.Touch;
                    }
                }
            }
        }

        // Runs every frame the state is set: Hold repeats until release, while the Touch and Swipe
        // handlers clear the state after acting once.
        switch (CurrentInputType)
        {
            case InputType.Touch:
                ProcessShortTouchActions();
                break;
            case InputType.Hold:
                ProcessHoldActions();
                break;
            case InputType.Swipe:
                ProcessSwipeActions();
                break;
        }
    }

    /// <summary>
    /// Mouse counterpart of ProcessTouchInput using button 0, with down, held and up taking the
    /// place of the touch phases.
    /// </summary>
    void ProcessMouseInput()
    {
 
        //detectar momento em que o toque foi começado
        if (Input.GetMouseButtonDown(0))
        {
            if (InputOverGUI || EventSystem.current.IsPointerOverGameObject())
            {
                _allowInput = false;
                ResetInputs();
                return;
            }

            //tutorial
            if (TutorialSystem.Shared.ShowTutorial && TutorialSystem.Shared.CurrentTutorial == 7)
            {
                _tutorialFlag = true;
            }

            _fingerStartTime = Time.time;
            _fingerStartPosition = Input.mousePosition;
            _fingerLastPosition = Input.mousePosition;
        }

        // GetMouseButton is also true on the down frame, where gestureTime is 0, so with a
        // non-negative MinTimeToTouch a Hold can only begin from the next frame.
        if (Input.GetMouseButton(0))
        {

            //verificar quanto tempo o dedo permaneceu sobre o chão
            float gestureTime = Time.time - _fingerStartTime;

            if (_allowInput && gestureTime > MinTimeToTouch)
            {
                _fingerLastPosition = Input.mousePosition;
                _fingerLastPosition.z = 3;
                CurrentInputType = InputType.Hold;
            }
        }
        //verificar que o toque foi terminado
        if (Input.GetMouseButtonUp(0))
        {
            if (CurrentInputType == InputType.Hold)
            {
                ResetInputs();
                return;
            }

            //verifica se o player deveria ter sido movido
            if (!_allowInput)
            {
                _allowInput = true;
                ResetInputs();
                return;
            }


            if (CurrentInputType == InputType.Nothing)
            {
                //caso tenha sido um toque curto, verificar se o tempo de movimentação não foi muito grande
                //e se houve uma distancia mínima da movimentação
                float gestureTime = Time.time - _fingerStartTime;

                // Mouse position is a Vector3; converting it to Vector2 drops z for the distance
                // test.
                Vector2 currentFingerPosition = Input.mousePosition;

                float gestureDistance = (currentFingerPosition - _fingerStartPosition).magnitude;

                if (gestureTime < MaxSwipeTime && gestureDistance > MinSwipeDistance)
                {
                    CurrentInputType = InputType.Swipe;
                    var swipe = currentFingerPosition - _fingerStartPosition;
                    Vector2 direction = Vector2.zero;
                    // Same axis choice and Left/Right/Up/Down mapping as the touch path.
                    if (Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y))
                    {
                        direction = Vector2.right*Mathf.Sign(swipe.x);
                        if (direction.x > 0)
                        {
                            SwipeDirection = SwipeDirection.Left;
                        }
                        else if (direction.x < 0)
                        {
                            SwipeDirection = SwipeDirection.Right;
                        }
                    }
                    else
                    {
                        direction = Vector2.up*Mathf.Sign(swipe.y);
                        if (direction.y > 0)
                        {
                            SwipeDirection = SwipeDirection.Up;
                        }
                        else if (direction.y < 0)
                        {
                            SwipeDirection = SwipeDirection.Down;
                        }
                    }
                }
                else
                {
                    _fingerLastPosition = Input.mousePosition;
                    _fingerLastPosition.z = 3;
                    CurrentInputType = InputType.Touch;
                }
            }
        }

        switch (CurrentInputType)
        {
            case InputType.Touch:
                ProcessShortTouchActions();
                break;
            case InputType.Hold:
                ProcessHoldActions();
                break;
            case InputType.Swipe:
                ProcessSwipeActions();
                break;
        }
    }

    /// <summary>
    /// Leaves _fingerLastPosition and _allowInput as they are, so the last target and a pending UI
    /// press survive a reset.
    /// </summary>
    void ResetInputs()
    {
        CurrentInputType = InputType.Nothing;
        SwipeDirection = SwipeDirection.Nothing;
        _fingerStartTime = 0;
        _fingerStartPosition = Vector2.zero;
    }

    /// <summary>
    /// Runs once for a Touch: in build mode, a tap whose ray hits an object tagged Player completes
    /// the build; then movement is attempted and the state cleared.
    /// </summary>
    void ProcessShortTouchActions()
    {
        //caso a construção esteja ativa e o player seja clicado, fecha o painel de contrução e seta para player atual
        if (BuilderManager.Shared.InBuildMode)
        {
            Ray ray = Camera.main.ScreenPointToRay(_fingerLastPosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.tag == "Player")
                {
                    BuilderManager.Shared.CompleteBuildingProcess();
                }
            }
        }

        // CheckPlayerMovement acts only outside build mode, and it reads InBuildMode after the
        // completion call above.
        CheckPlayerMovement();

        ResetInputs();
    }

    /// <summary>
    /// Up enters build mode when not in it and Down finishes it; Left calls ShowPreviewBuilding and
    /// Right ShowNextBuilding, both only in build mode.
    /// </summary>
    void ProcessSwipeActions()
    {
        switch (SwipeDirection)
        {
            case SwipeDirection.Up:
                if (!BuilderManager.Shared.InBuildMode)
                {
                    BuilderManager.Shared.PrepareToBuilding();
                }
                break;
            case SwipeDirection.Down:
                if (BuilderManager.Shared.InBuildMode)
                {
                    BuilderManager.Shared.FinishBuildingProcess();
                }
                break;
            case SwipeDirection.Left:
                if (BuilderManager.Shared.InBuildMode)
                {
                    BuilderManager.Shared.ShowPreviewBuilding();
                }
                break;
            case SwipeDirection.Right:
                if (BuilderManager.Shared.InBuildMode)
                {
                    BuilderManager.Shared.ShowNextBuilding();
                }
                break;
        }

        ResetInputs();
    }

    /// <summary>
    /// Called every frame while the state is Hold; CameraMovement does the actual panning.
    /// </summary>
    void ProcessHoldActions()
    {
        CameraMovement.Shared.PanCamera();
    }

    void CheckPlayerMovement()
    {
        // Skips movement after a press that began over UI, or when the pointer is over a UI object
        // now.
        if (!_allowInput || EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }


        //caso o toque tenha sido válido, fazer verificações para movimentar o player
        if (!BuilderManager.Shared.InBuildMode)
        {
            Ray ray = Camera.main.ScreenPointToRay(_fingerLastPosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit))
            {
                //movimentar o player para o ponto clicado
                if (hit.transform.gameObject.layer == 12)
                {
                    // A hit on layer 12 sends the player to the hit object's own position instead
                    // of the exact hit point.
                    PlayerMovement.GoToTouchPosition(hit.transform.position);

                }
                else
                {
                    
                    PlayerMovement.GoToTouchPosition(hit.point);
                }
            }
        }
    }

    /// <summary>
    /// Clears BlockInput and the GUI flag 0.1 s later rather than at once, through the coroutine
    /// below.
    /// </summary>
    public void DelayedFreeTouch()
    {
        StartCoroutine(ProcessDelayedFreeTouch());
    }

    IEnumerator ProcessDelayedFreeTouch()
    {
        yield return new WaitForSeconds(0.1f);
        BlockInput = false;
        InputIsOverGUI(false);
    }
}
