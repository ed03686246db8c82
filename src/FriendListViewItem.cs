using Velrilix.Framework;

using UnityEngine;
using UnityEngine.UI;

using fastJSON;

// Driven by FacebookId string. Used by subclasses that set this membervariable through 'data'.
public class FriendListViewItem : ListViewItem {

  public BPProfilePicture picture;
  public BPText title;
  private bool isSetup = false;

  public override Vector2 GetSize() { return this.GetRectTransform().sizeDelta; }

  public virtual void Start() {

    ApplyFacebookUserDataStyle(FacebookUserData.UnknownId);
  }

  protected virtual void Update() {

    // Wait for pictures to come into view since the rate limit is so great.
    if (!isSetup && pictureDynamicImage.gameObject.activeSelf && !string.IsNullOrEmpty(FacebookId)) {

      isSetup = true;
      Setup();
    }
  }

  protected void Setup() {

    if (!this)
      return;

    if(FacebookId != "velrilix") {

      RetrieveFacebookUserData();
    }
    else {

      ApplyFacebookUserDataStyle(FacebookUserData.VelrilixId);
    }
  }

  // Virtuals...
  public virtual void RetrieveFacebookUserData() {
    
    picture.SetFacebookId(FacebookId);

    // Get data from collection (if exists), or server if not.
    Singleton<BingoPop>.Instance.facebookGraph.GetUserData(FacebookId, ApplyFacebookUserDataStyle);
  }

  public virtual void ApplyFacebookUserDataStyle(FacebookUserData data) {
    
    // This can be null if view transitions away fast enough.
    if(title == null) {
      return;
    }

    title.SetText(data.fullName);
  }

  // Properties...
  public BPDynamicImage pictureDynamicImage {

    get { return picture.profilePicture.GetComponent<BPDynamicImage>(); }
  }

  protected virtual string FacebookId {

    get { return data as string; }
  }
}
