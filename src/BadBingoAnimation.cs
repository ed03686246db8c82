/*
 * Plays the intro and outro of an overlay made of a background image on this object, a cross that
 * scales up with a small bounce, and two pieces (bad and bingo) that drop in from above, overshoot
 * and settle. Awake records the rest positions of the two pieces, and every AnimateIn tweens back
 * to them. AnimateIn keeps its position and rotation chains in fields so that OnDestroy can stop
 * them if the object is destroyed mid-animation. AnimateOut fades every image to clear and
 * deactivates this object when the background fade completes.
 */
using UnityEngine;
using UnityEngine.UI;

public class BadBingoAnimation : MonoBehaviour
{
  public GameObject cross;
  public GameObject bad;
  public GameObject bingo;

  /// <summary>
  /// Rest local positions, captured once in Awake. Each AnimateIn starts from an offset of these
  /// and ends exactly on them, so repeated plays never drift.
  /// </summary>
  private Vector3 badPosition;
  private Vector3 bingoPosition;

  /// <summary>
  /// Only the chained tweens are kept, so OnDestroy can stop them. Each AnimateIn call replaces
  /// these references.
  /// </summary>
  private GoTweenChain crossChain;
  private GoTweenChain badPosChain;
  private GoTweenChain badRotChain;
  private GoTweenChain bingoPosChain;
  private GoTweenChain bingoRotChain;

  /// <summary>
  /// Durations in seconds. The cross chain runs 0.3 + 0.2 + 0.2 = 0.7 s. The bad position chain
  /// runs 0.6 + 0.06 + 0.4 + 0.3 = 1.36 s, and the bingo position chain runs 1.3 s.
  /// </summary>
  private float fadeInDuration = 0.1f;
  private float scaleDuration1 = 0.3f;
  private float scaleDuration2 = 0.2f;
  private float scaleDuration3 = 0.2f;
  private float fallDuration = 0.6f;
  private float popDuration = 0.4f;
  private float settleDuration = 0.3f;
  private float bumpDelay = 0.06f;
  private float fadeOutDuration = 0.2f;

  void Awake()
  {
    badPosition = bad.transform.localPosition;
    bingoPosition = bingo.transform.localPosition;
  }

  void OnDestroy()
  {
    AnimationHelper.StopAnimation(crossChain);
    AnimationHelper.StopAnimation(badPosChain);
    AnimationHelper.StopAnimation(badRotChain);
    AnimationHelper.StopAnimation(bingoPosChain);
    AnimationHelper.StopAnimation(bingoRotChain);
  }

  public void AnimateIn()
  {
    Image backgroundImage = gameObject.GetComponent<Image>();
    // The background starts fully transparent and fades to white over fadeInDuration (0.1 s).
    backgroundImage.color = Color.clear;
    Go.to(backgroundImage, fadeInDuration, new GoTweenConfig().colorProp("color", Color.white));

    // cross scale
    Image crossImage = cross.GetComponent<Image>();
    crossImage.color = Color.white;
    // The cross starts at 10% size, grows linearly to 105%, drops to 95%, then ends at 100%, which
    // gives a small bounce.
    cross.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
    crossChain = new GoTweenChain();
    crossChain.append(new GoTween(cross.transform, scaleDuration1, new GoTweenConfig().setEaseType(GoEaseType.Linear).scale(1.05f)));
    crossChain.append(new GoTween(cross.transform, scaleDuration2, new GoTweenConfig().setEaseType(GoEaseType.Linear).scale(0.95f)));
    crossChain.append(new GoTween(cross.transform, scaleDuration3, new GoTweenConfig().setEaseType(GoEaseType.Linear).scale(1f)));
    crossChain.play();

    // bad
    Image badImage = bad.GetComponent<Image>();
    badImage.color = Color.clear;
    // Both pieces fade in over a quarter of the fall, 0.6 / 4 = 0.15 s, so they become visible
    // early in the drop.
    float redelayer = fallDuration / 4f;
    Go.to(badImage, redelayer, new GoTweenConfig().colorProp("color", Color.white));

    // Starts 1.5 local units above rest, falls to 0.2 left and 0.6 below rest, pops up to 0.2
    // above rest, then settles linearly onto rest.
    bad.transform.localPosition = badPosition + new Vector3(0f, 1.5f);
    badPosChain = new GoTweenChain();
    // The extra bumpDelay makes bad reach its low point 0.06 s after bingo, so the two pieces do
    // not land in lockstep.
    badPosChain.append(new GoTween(bad.transform, fallDuration + bumpDelay, new GoTweenConfig().setEaseType(GoEaseType.QuintOut).localPosition(badPosition + new Vector3(-0.2f, -0.6f))));
    badPosChain.append(new GoTween(bad.transform, popDuration, new GoTweenConfig().setEaseType(GoEaseType.QuintInOut).localPosition(badPosition + new Vector3(-0f, 0.2f))));
    badPosChain.append(new GoTween(bad.transform, settleDuration, new GoTweenConfig().setEaseType(GoEaseType.Linear).localPosition(badPosition)));
    badPosChain.play();

    // Rotation runs in its own chain alongside position: it tilts to -10 degrees during the fall
    // and returns to 0 during the pop. With no settle step it ends at 1.0 s, before the position
    // chain finishes.
    bad.transform.localRotation = RotationHelper.zRotation(0f);
    badRotChain = new GoTweenChain();
    badRotChain.append(new GoTween(bad.transform, fallDuration, new GoTweenConfig().setEaseType(GoEaseType.QuintOut).localRotation(RotationHelper.zRotation(-10f))));
    badRotChain.append(new GoTween(bad.transform, popDuration, new GoTweenConfig().setEaseType(GoEaseType.QuintInOut).localRotation(RotationHelper.zRotation(0f))));
    badRotChain.play();

    // bingo
    Image bingoImage = bingo.GetComponent<Image>();
    bingoImage.color = Color.clear;
    Go.to(bingoImage, redelayer, new GoTweenConfig().colorProp("color", Color.white));
    // Same path as bad but without bumpDelay, so bingo lands first and its rotation ends 0.3 s
    // before its position settles.
    bingo.transform.localPosition = bingoPosition + new Vector3(0f, 1.5f);
    bingoPosChain = new GoTweenChain();
    bingoPosChain.append(new GoTween(bingo.transform, fallDuration, new GoTweenConfig().setEaseType(GoEaseType.QuintOut).localPosition(bingoPosition + new Vector3(-0.2f, -0.6f))));
    bingoPosChain.append(new GoTween(bingo.transform, popDuration, new GoTweenConfig().setEaseType(GoEaseType.QuintInOut).localPosition(bingoPosition + new Vector3(-0f, 0.2f))));
    bingoPosChain.append(new GoTween(bingo.transform, settleDuration, new GoTweenConfig().setEaseType(GoEaseType.Linear).localPosition(bingoPosition)));
    bingoPosChain.play();
    bingo.transform.localRotation = RotationHelper.zRotation(0f);
    bingoRotChain = new GoTweenChain();
    bingoRotChain.append(new GoTween(bingo.transform, fallDuration, new GoTweenConfig().setEaseType(GoEaseType.QuintOut).localRotation(RotationHelper.zRotation(-10f))));
    bingoRotChain.append(new GoTween(bingo.transform, popDuration, new GoTweenConfig().setEaseType(GoEaseType.QuintInOut).localRotation(RotationHelper.zRotation(0f))));
    bingoRotChain.play();
  }

  public void AnimateOut()
  {
    Image backgroundImage = gameObject.GetComponent<Image>();
    // Colours are set to white first, so each fade starts from a known value even if an earlier
    // fade-in is still partway through.
    backgroundImage.color = Color.white;
    // Only this background fade deactivates the object. At 0.2 s it is the longest outro fade, so
    // the cross (0.05 s) and the pieces (0.1 s) are already clear by then.
    Go.to(backgroundImage, fadeOutDuration, new GoTweenConfig().colorProp("color", Color.clear).onComplete(_ => {
          gameObject.SetActive(false);
      }
    ));

    Image crossImage = cross.GetComponent<Image>();
    crossImage.color = Color.white;
    Go.to(crossImage, fadeOutDuration/4, new GoTweenConfig().colorProp("color", Color.clear));

    // bad
    Image badImage = bad.GetComponent<Image>();
    badImage.color = Color.white;
    Go.to(badImage, fadeOutDuration/2, new GoTweenConfig().colorProp("color", Color.clear));

    Image bingoImage = bingo.GetComponent<Image>();
    bingoImage.color = Color.white;
    Go.to(bingoImage, fadeOutDuration/2, new GoTweenConfig().colorProp("color", Color.clear));
  }
}
