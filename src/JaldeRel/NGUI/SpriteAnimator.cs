/*
 * Cycles a UISprite's spriteName through spriteNames at fps frames per second. It does this with a
 * coroutine that starts a fresh copy of itself after each frame. Play restarts from the first
 * name, and Stop clears isPlaying and stops the latest coroutine.
 */
using System.Collections;
using UnityEngine;

namespace JaldeRel.NGUI {
  [RequireComponent(typeof(UISprite))]
  [AddComponentMenu("JaldeRel/NGUI/SpriteAnimator")]
  public class SpriteAnimator : MonoBehaviour {

    public bool isPlaying;
    public float fps;
    
    public string[] spriteNames;

    int _pos = 0;

    //--- Cached Variables ---
    Coroutine _routine = null;

    #region MonoBehaviour Functions
    void Start(){
      if(isPlaying) Play();
    }

    void Update(){

    }
    #endregion

    #region Public API
    public void Play(){
      isPlaying = true;
      if(_routine != null) StopCoroutine(_routine);
      _pos = 0;
      _routine = StartCoroutine(AnimationRoutine());
    }

    public void Stop(){
      isPlaying = false;
      if(_routine != null) StopCoroutine(_routine);
    }
    #endregion

    IEnumerator AnimationRoutine(){
      GetComponent<UISprite>().spriteName = spriteNames[_pos];
      // Each name stays up for 1 / fps seconds; for example, at fps 12 that is about 0.083 s.
      yield return new WaitForSeconds(1 / fps);
      // After the last name the index wraps back to 0.
      _pos = (_pos + 1 >= spriteNames.Length) ? 0 : _pos + 1;
      // The new coroutine is stored so that Stop and Play can halt the latest one in the chain.
      if(isPlaying) _routine = StartCoroutine(AnimationRoutine());
    }
  }
}
