/*
 * Keeps a player's gift state in step with three server endpoints: gifts received, gifts recently
 * sent, and gift rewards. The static Configure either creates the single instance or reconfigures
 * it, and changing an endpoint clears the collection that endpoint feeds. The query methods make
 * GET requests and fill the observable collections, and every change to the received list updates
 * totalReceivedGifts through the KV notifier. A send first goes through a Facebook app request,
 * then only the recipients Facebook reports are posted to the sent-gifts endpoint. The response to
 * that post replaces the recently-sent list, while attemptingToSendToFacebookIDs holds ids for as
 * long as a send is pending.
 */
using UnityEngine;
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BPGifting {
    private const float REQUEST_RETRY_DELAY = 2f;
    private const float QUERY_INTERVAL = 300f;

    /// <summary>
    /// Each URL is replaced only when Configure is given a different value, and the query callbacks
    /// compare the response Path against these fields to drop replies from an endpoint that has
    /// since changed.
    /// </summary>
    private string receivedGiftsUrl;
    private string sentGiftsUrl;
    private string rewardGiftsUrl;

    public ObservableCollection<ReceivedGiftData> receivedGifts { get; private set; }
    public ObservableCollection<RecentlySentGiftData> recentlySentGifts { get; private set; }
    /// <summary>
    /// Ids are added before the Facebook request starts and removed by the success or failure
    /// handler built in SendGiftsWithFacebook.
    /// </summary>
    public ObservableCollection<string> attemptingToSendToFacebookIDs { get; private set; }

    public KVNotifier kv = new KVNotifier();
    public enum KV {
        TotalReceivedGifts
    }
    private int _totalReceivedGifts;
    /// <summary>
    /// Writes go through kv.UpdateKV, which gets the backing field by reference under the
    /// TotalReceivedGifts key, so observers of that key can learn of the new count.
    /// </summary>
    public int totalReceivedGifts {
        get { return _totalReceivedGifts; }
        private set {kv.UpdateKV<int>(this, KV.TotalReceivedGifts, ref _totalReceivedGifts, value); }
    }

    public class RecentlySentGiftData {
        public string facebookId;
        /// <summary>
        /// Parsed with Convert.ToSingle from the server's send_again_at value.
        /// </summary>
        public float sendAgainAt;
    }

    /// <summary>
    /// The collections are created before Configure runs, because Configure may call Clear on them.
    /// On the first call the URL fields are null, so any non-null URL clears an empty list.
    /// </summary>
    private BPGifting(string receivedGifts, string sentGifts, string rewardGifts) {
        this.receivedGifts = new ObservableCollection<ReceivedGiftData>();
        recentlySentGifts = new ObservableCollection<RecentlySentGiftData>();
        attemptingToSendToFacebookIDs = new ObservableCollection<string>();
        totalReceivedGifts = 0;
        Configure(receivedGifts, sentGifts, rewardGifts);

        // Subscribed after Configure, so the initial clear does not fire it. After that, every add
        // or clear recomputes the total, e.g. a Configure with a new received URL drops the total
        // to 0.
        this.receivedGifts.CollectionChanged += (sender, e) => {
            totalReceivedGifts = this.receivedGifts.Count;
        };

    }

    /// <summary>
    /// Takes the caller's field by ref: a null field gets a new instance, and a later call
    /// reconfigures that same instance so existing collection subscribers stay attached.
    /// </summary>
    public static void Configure(ref BPGifting gifting, string receivedGifts, string sentGifts, string rewardGifts) {
        if (gifting == null) {
            gifting = new BPGifting(receivedGifts, sentGifts, rewardGifts);
        } else {
            gifting.Configure(receivedGifts, sentGifts, rewardGifts);
        }
    }

    /// <summary>
    /// rewardGiftsUrl has no collection of its own, so changing it only stores the new value.
    /// </summary>
    private void Configure(string receivedGiftsUrl, string sentGiftsUrl, string rewardGiftsUrl) {
        if (this.receivedGiftsUrl != receivedGiftsUrl) {
            receivedGifts.Clear();
            this.receivedGiftsUrl = receivedGiftsUrl;
        }
        if (this.sentGiftsUrl != sentGiftsUrl) {
            recentlySentGifts.Clear();
            this.sentGiftsUrl = sentGiftsUrl;
        }
        if (this.rewardGiftsUrl != rewardGiftsUrl) {
            this.rewardGiftsUrl = rewardGiftsUrl;
        }
    }



    //------------------- Querying methods -------------------

    public void QueryReceivedGifts() {
        // Does nothing when no received-gifts URL is set.
        if (!receivedGiftsUrl.IsNullOrEmpty()) {
            Action<VelrilixRequest> callback = (request) => {
                VelrilixDebug.Log("Received Gifts request successful " + request.Www.text);
                // A reply whose Path no longer equals the current URL belongs to an endpoint that
                // Configure has replaced, so it is discarded.
                if (request.Path != receivedGiftsUrl) {
                    return;
                }
                // Expects a JSON array whose elements are all objects, since each element is cast
                // to a dictionary in the loop below.
                List<object> response = (List<object>)request.json;

                foreach (Dictionary<string,object> nextNode in response) {
                    ReceivedGiftData newReceivedGift = ParseReceivedGift(nextNode);

                    // Merging only adds gifts whose giftId is not already present. Existing
                    // entries are not updated, and entries missing from the response are not
                    // removed.
                    ReceivedGiftData giftToMerge = null;
                    foreach (var gift in receivedGifts) {
                        if (gift.giftId == newReceivedGift.giftId) {
                            giftToMerge = gift;
                            break;
                        }
                    }
                    if (giftToMerge == null) {
                        receivedGifts.Add(newReceivedGift);
                    }
                }
            };

            Action<VelrilixRequest> errBack = (request) => {
                VelrilixDebug.LogWarning("Received Gifts request failed " + request.Www.error + " url " + request.Url);
             };

            VelrilixWeb.MakeRequest(receivedGiftsUrl, VelrilixRequestType.GET, new Dictionary<string, object>(), callback, errBack, null, 1);
        }
    }

    /// <summary>
    /// gift_id and sender_facebook_id must be present, because they are read with the dictionary
    /// indexer. Each optional field is written only when its key exists with a non-null value, so a
    /// reused object keeps its earlier values for absent fields.
    /// </summary>
    private ReceivedGiftData ParseReceivedGift(Dictionary<string,object> node, ReceivedGiftData dataToFill) {

        dataToFill.giftId = Convert.ToInt32(node["gift_id"]);
        dataToFill.senderFacebookId = node["sender_facebook_id"].ToString();
        if (node.ContainsKeyAndValueNotNull("sender_name")) {
            dataToFill.senderName = node["sender_name"].ToString();
        }
        if (node.ContainsKeyAndValueNotNull("powerup_id")) {
            // An empty powerup_id clears the powerup to null, while a non-empty one is turned into
            // a name through the item catalogue.
            if (!node["powerup_id"].ToString().IsNullOrEmpty()) {
                dataToFill.powerup = Singleton<BingoPop>.Instance.itemCatalogue.PowerupNameForId(Convert.ToInt32(node["powerup_id"]));
            } else {
                dataToFill.powerup = null;
            }
        }
        if (node.ContainsKeyAndValueNotNull("currency")) {
            dataToFill.currency = node["currency"].ToString();
        }
        if (node.ContainsKeyAndValueNotNull("amount")) {
            dataToFill.amount = Convert.ToInt32(node["amount"]);
        }
        if (node.ContainsKeyAndValueNotNull("image_name")) {
            dataToFill.imageName = node["image_name"].ToString();
        }
        if (node.ContainsKeyAndValueNotNull("description")) {
            dataToFill.description = node["description"].ToString();
        }
        if (node.ContainsKeyAndValueNotNull("description_localized")) {
            dataToFill.descriptionLocalized = node["description_localized"].ToString();
        }
        if (node.ContainsKeyAndValueNotNull("description_localized_pluralized")) {
            dataToFill.descriptionLocalizedPluralized = node["description_localized_pluralized"].ToString();
        }

        return dataToFill;
    }

    private ReceivedGiftData ParseReceivedGift(Dictionary<string,object> node) {
        return ParseReceivedGift(node, new ReceivedGiftData());
    }

    /// <summary>
    /// completion runs on success, on failure, and when no URL is set. It does not run when a
    /// successful reply is dropped because its Path no longer matches.
    /// </summary>
    public void QueryRecentlySentGifts(Action completion = null) {
        if (!sentGiftsUrl.IsNullOrEmpty()) {
            Action<VelrilixRequest> callback = (request) => {
                VelrilixDebug.Log("Sent Gifts request successful " + request.Www.text);
                if (request.Path != sentGiftsUrl) {
                    return;
                }
                List<object> response = (List<object>)request.json;

                UpdateRecentlySentGifts(response);
                if (completion != null) {
                    completion();
                }
            };

            Action<VelrilixRequest> errBack = (request) => {
                VelrilixDebug.LogWarning("Sent Gifts request failed " + request.Www.error + " url " + request.Url);
                if (completion != null) {
                    completion();
                }
            };

            VelrilixWeb.MakeRequest(sentGiftsUrl, VelrilixRequestType.GET, new Dictionary<string, object>(), callback, errBack, null, 1);
        } else {
            if (completion != null) {
                completion();
            }
        }
    }

    /// <summary>
    /// Unlike the merge used for received gifts, this replaces the whole list. Each element needs
    /// recipient_facebook_id and send_again_at.
    /// </summary>
    private void UpdateRecentlySentGifts(List<object> response) {
        recentlySentGifts.Clear();
        foreach (Dictionary<string,object> nextNode in response) {
            recentlySentGifts.Add(new RecentlySentGiftData {
                facebookId = nextNode["recipient_facebook_id"].ToString(),
                sendAgainAt = Convert.ToSingle(nextNode["send_again_at"])
            });
        }
    }

    //Open Gifts at the server
    public void OpenGifts(List<ReceivedGiftData> giftsToOpen, Action<bool, List<ReceivedGiftData>> onFinish) {
        // Builds a body shaped as {"gifts": [{"gift_id": n}, ...]}. The same list goes back to
        // onFinish with true or false, and receivedGifts is not changed here.
        ArrayList giftIdsToOpen = new ArrayList();
        foreach (var gift in giftsToOpen) {
            giftIdsToOpen.Add(new Dictionary<string, object> {
                {"gift_id", gift.giftId}
            });
        }

        var body = new Dictionary<string, object> {
            {"gifts", giftIdsToOpen}
        };

        Action<VelrilixRequest> callback = (request) => {
            onFinish(true, giftsToOpen);
        };

        Action<VelrilixRequest> errBack = (request) => {
            onFinish(false, giftsToOpen);
        };

        VelrilixWeb.MakeRequest(receivedGiftsUrl, VelrilixRequestType.POST, body, callback, errBack);
    }

    /// <summary>
    /// Linear scan that returns true at the first entry with a matching id.
    /// </summary>
    public bool RecentlySentGiftTo(string facebookId) {
        foreach (var giftData in recentlySentGifts) {
            if (giftData.facebookId == facebookId) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first entry with a matching id, or null if there is none.
    /// </summary>
    public RecentlySentGiftData GetRecentlySentGiftData(string facebookId) {
        foreach (var giftData in recentlySentGifts) {
            if (giftData.facebookId == facebookId) {
                return giftData;
            }
        }
        return null;
    }

    void LogGiftReceive(ReceivedGiftData gift) {

    }

    public void SendGiftsWithFacebook(string[] facebookIds, Action<List<string>> onSuccess=null, Action onFailure=null) {

        // When not Facebook-authenticated it returns without calling either callback and without
        // marking any id as pending.
        if (Singleton<BingoPop>.Instance.authenticator.authenticationStatus != Authenticator.AuthenticationStatus.FacebookAuthenticated) {
            VelrilixDebug.LogWarning("Attempting to make a Facebook AppRequest call without being authenticated!");
            return;
        }

        foreach (var id in facebookIds) {
            attemptingToSendToFacebookIDs.Add(id);
        }

        // Removes only the ids it is handed, which are the recipients Facebook reported. The
        // failure handler below removes every id that was requested.
        Action<List<string>> onRequestSuccess = (list) => {
            if (onSuccess != null) {
                onSuccess(list);
            }
            foreach (var id in list) {
                attemptingToSendToFacebookIDs.Remove(id);
            }
        };

        Action onRequestFailure = () => {
            if (onFailure != null) {
                onFailure();
            }
            foreach (var id in facebookIds) {
                attemptingToSendToFacebookIDs.Remove(id);
            }
        };

        //Appears in notification
        string notification = string.Format(LM.Text("BP#{0} would like to send you a Gift"), Singleton<BingoPop>.Instance.userController.facebookUserData.fullName);

        // A null result, an error string, a null To list and an empty To list each lead to the
        // failure handler. Otherwise the reported user ids are turned into strings and posted to
        // the server.
        FB.AppRequest(notification, facebookIds, null, null, null, string.Empty, string.Empty, delegate(IAppRequestResult result) {
            if (result == null) {
                VelrilixDebug.LogWarning("The facebook request was null!");
                onRequestFailure();
                return;
            }
            if (!result.Error.IsNullOrEmpty()) {
                VelrilixDebug.LogWarning(result.Error);
                onRequestFailure();
                return;
            }
            if (result.To == null) {
                onRequestFailure();
                return;
            }

            var recipientsList = new List<string>();
            foreach (var userId in result.To) {
                recipientsList.Add(userId.ToString());
            }

            if (recipientsList.Count == 0) {
                VelrilixDebug.LogWarning("Facebook request gave empty response.");
                onRequestFailure();
                return;
            }
            SendGiftsAcrossServer(recipientsList, onRequestSuccess, onRequestFailure);
        });
    }

    /// <summary>
    /// Posts {"recipients": [ids]}. On success the response replaces recentlySentGifts before
    /// onSuccess runs, so callers see the updated list.
    /// </summary>
    private void SendGiftsAcrossServer(List<string> facebookIds, Action<List<string>> onSuccess, Action onFailure) {

        var recipientsToReceive = new ArrayList(facebookIds.ToArray());

        var body = new Dictionary<string, object> {
            {"recipients", recipientsToReceive}
        };

        VelrilixWeb.MakeRequest(sentGiftsUrl,
                          VelrilixRequestType.POST,
                          body,
                          (request) => {
                                UpdateRecentlySentGifts((List<object>)request.json);
                                onSuccess(facebookIds);
                          }, (request) => {
                                onFailure();
                          });
    }

    /// <summary>
    /// Each dictionary is posted as given under "gifts". On success QueryReceivedGifts is started
    /// and onSuccess runs straight away, without waiting for that query's response.
    /// </summary>
    public void RewardGifts(List<Dictionary<string, object>> giftsToReward, Action onSuccess=null, Action onFailure=null) {

        var list = new ArrayList(giftsToReward.ToArray());

        var body = new Dictionary<string, object> {
            {"gifts", list}
        };

        VelrilixWeb.MakeRequest(rewardGiftsUrl, VelrilixRequestType.POST, body, (request) => {
            QueryReceivedGifts();
            if (onSuccess != null) {
                onSuccess();
            }
        },
        (request) => {
            if (onFailure != null) {
                onFailure();
            }
        });
    }
}
