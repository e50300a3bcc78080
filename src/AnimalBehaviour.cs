/*
 * Picks a random activity for an animal every few seconds: a random clip name from the visual's
 * Animator controller decides whether NPCdynamic walks a random path, sleeps, or plays that clip
 * as an action.
 */
using UnityEngine;

public class AnimalBehaviour : MonoBehaviour
{
    private NPCdynamic _NPC;
    private bool _isMoving;
    private float _activityTimer;
    private AnimationClip[] _animationClipsArray;
    private int _animationClipsCount;
    
    void Start()
    {
        _NPC = GetComponent<NPCdynamic>();
        // The visual must be child 0 and carry an Animator, and its clips form the activity list.
        RuntimeAnimatorController anim = transform.GetChild(0).GetComponent<Animator>().runtimeAnimatorController;    //Animator component of character visual
        _animationClipsArray = anim.animationClips;
        _animationClipsCount = _animationClipsArray.Length;
    }

    // Update is called once per frame
    void Update()
    {
        _activityTimer -= Time.deltaTime;
        if (_activityTimer <= 0)
        {
            // This is the integer overload, so the wait is 5 to 9 whole seconds, and sleeping
            // below overrides it with 30 to 59.
            _activityTimer = Random.Range(5, 10);
            int rand = Random.Range(0, _animationClipsCount);
            if (_animationClipsArray[rand].name == "Walking")
            {
                _NPC.SetRandomPath();
            }
            else if (_animationClipsArray[rand].name == "Sleeping")
            {
                _activityTimer = Random.Range(30, 60);
                _NPC.Action("Sleeping");
            }
            else
            {
                _NPC.Action(_animationClipsArray[rand].name);
            }
        }
    }
}
