/*
 * Cross-fades between two UITextures. If this object's texture is fully opaque, the new image goes
 * onto secondaryTexture, which fades in while this one fades out. Otherwise the new image goes
 * onto this object's texture, which fades in while the secondary fades out. Successive swaps
 * therefore alternate which texture carries the image.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SwapTexture : MonoBehaviour {
    UITexture _mTexture;
    TweenAlpha _mTweenAlpha;

    Texture currentTexture;
    Texture nextTexture;

    public TweenAlpha secondaryTween;
    public UITexture secondaryTexture;
    public float swapTime;

    void Awake() {
        _mTexture = GetComponent<UITexture>();
        _mTweenAlpha = GetComponent<TweenAlpha>();
    }

    public void SwapTexures(Texture newTexture) {
        nextTexture = newTexture;
        StartCoroutine(swapTexutures());
    }
    IEnumerator swapTexutures() {
        // The check is exact, so an alpha caught partway through a fade takes the second branch.
        if (_mTexture.alpha == 1) {
            secondaryTexture.mainTexture = nextTexture;
            _mTweenAlpha.PlayReverse_FromBeginning();
            secondaryTween.PlayForward_FromBeginning();
            // currentTexture is updated only after the fade has had its full duration.
            yield return new WaitForSeconds(secondaryTween.duration);
            currentTexture = nextTexture;
        } else {
            _mTexture.mainTexture = nextTexture;
            secondaryTween.PlayReverse_FromBeginning();
            _mTweenAlpha.PlayForward_FromBeginning();
            yield return new WaitForSeconds(_mTweenAlpha.duration);
            currentTexture = nextTexture;
        }
    }
}
