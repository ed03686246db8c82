/*
 * Shows an int held in a ReferenceType<int> in a Text, polling it every frame. Drops and resets to
 * zero are shown at once. Rises play a GoTweenChain of at most five scale bounces, each showing an
 * intermediate count, and fire the animator's wiggleUI trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayValueInt : MonoBehaviour
  {
    private const float BOUNCES = 5f;
    public ReferenceType<int> refValue;
    public Text text;
    private GoTweenChain chain;
    private int previousValue;
    public Animator animator;

    private void Initialize()
    {
      if (this.refValue == null)
        return;
      this.previousValue = this.refValue.value;
      this.text.text = this.refValue.value.ToString();
    }

    private void Update()
    {
      if (this.refValue != null)
      {
        // previousValue is synced here, so the rise branch below does not also run in this frame.
        if (this.refValue.value == 0 || this.previousValue > this.refValue.value)
        {
          this.text.text = this.refValue.value.ToString();
          this.previousValue = this.refValue.value;
        }
        if (this.previousValue < this.refValue.value)
        {
          int startScore = this.previousValue;
          int endScore = this.refValue.value;
          if (this.chain != null)
            this.chain.complete();
          this.chain = new GoTweenChain();

          // bounces is the step size, ceil(difference / 5). From 10 to 23 the step is 3, which
          // bounces at 13, 16, 19 and 22 and then at 23. A rise of 1 gives step 1 and a single
          // bounce at the end value.
          int bounces = (int)Mathf.Ceil((float)(endScore - startScore) / BOUNCES);
          int segmentValue = startScore + bounces;

          while (segmentValue < endScore)
          {
            this.CreateBounce(segmentValue);
            segmentValue = segmentValue + bounces;
          }
          this.CreateBounce(endScore);

          this.chain.play();
          if (this.animator != null)
            this.animator.SetTrigger("wiggleUI");
          // Set at the start of the chain, not when it finishes, so further rises start from the
          // new value.
          this.previousValue = this.refValue.value;
        }
      }
      else
        this.text.text = string.Empty;
    }

    private void CreateBounce(int val)
    {
        GoTween enlarge = new GoTween(this.text.GetRectTransform(), 0.11f, new GoTweenConfig().scale(new Vector3(1.4f, 1.4f, 1.4f), false), null);
        GoTween shrink = new GoTween(this.text.GetRectTransform(), 0.11f, new GoTweenConfig().scale(new Vector3(1f, 1f, 1f), false), null);
        // The label changes when the shrink starts, that is, at the peak of each bounce, using the
        // val captured by this call.
        shrink.setOnStartHandler(x =>
        {
          this.text.text = val.ToString();
          return;
        });
        this.chain.append(enlarge);
        this.chain.append(shrink);
    }
  }
