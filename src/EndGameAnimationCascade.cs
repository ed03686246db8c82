/*
 * Classic cascade end-of-game effect. While playing, CascadeClassic spawns a card of random suit
 * and rank at a random foundation pile every 1.5 to 3 seconds, as a physics body with a random
 * push, bounciness and sometimes spin. Each BouncingCard waits in a FIFO queue. After eight
 * seconds it moves to a non-colliding layer, and once it falls below world y -10 it is flagged and
 * later destroyed. After EndAnimation opens the end-game popup, no new cards spawn, but existing
 * ones keep updating and being removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// One cascade card built in code from the card prefab and moved by 2D physics rather than by its
/// usual card positioning.
/// </summary>
internal class BouncingCard
  {
    private static float animationLifeTime = 8f;
    private static float minHorizontalForce = 40f;
    private static float maxHorizontalForce = 120f;
    private static float minVerticalForce = 40f;
    private static float maxVerticalForce = 155f;
    private static float chanceForRotaty = 50f;
    private static float minRotatyBounciness = 0.85f;
    private static float maxRotatyBounciness = 1f;
    private static float minBounciness = 0.7f;
    private static float maxBounciness = 0.95f;
    public UnitySolitairePlayingCard card;
    public bool markedForDelete;
    public float startTime;

    public BouncingCard(Transform parentTransform, Suit suit, Rank rank)
    {
      this.startTime = Time.time;
      GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>(UnitySolitairePlayingCard.prefabPath));
      this.card = gameObject.GetComponent<UnitySolitairePlayingCard>();
      this.card.transform.SetParent(parentTransform, false);
      this.card.transform.localPosition = Vector3.zero;
      this.card.Initialize(new SolitairePlayingCard(this.card, suit, rank));
      this.card.SetFaceUp(true, false);
      // Turns off the card's own movement toward its desired position and its touch handling, so
      // only the rigidbody moves it.
      this.card.moveTowardsDesiredPosition = false;
      this.card.SetTouchEnabled(false);
      gameObject.layer = LayerMask.NameToLayer("playingCard");
      Rigidbody2D rigidbody2D = gameObject.AddComponent<Rigidbody2D>();
      rigidbody2D.gravityScale = 2.8f;
      BoxCollider2D boxCollider2D = gameObject.AddComponent<BoxCollider2D>();
      // Each card gets its own material because bounciness is randomized per card. Cleanup
      // destroys it.
      PhysicsMaterial2D physicsMaterial2D = new PhysicsMaterial2D();
      physicsMaterial2D.friction = 0.0f;
      // Range(0, 100) < 50 gives roughly even odds of a spinning card with bounciness 0.85–1 or a
      // non-rotating one with 0.7–0.95.
      if ((double) UnityEngine.Random.Range(0.0f, 100f) < (double) BouncingCard.chanceForRotaty)
      {
        rigidbody2D.angularVelocity = UnityEngine.Random.Range(-25f, 25f);
        physicsMaterial2D.bounciness = UnityEngine.Random.Range(BouncingCard.minRotatyBounciness, BouncingCard.maxRotatyBounciness);
      }
      else
      {
        rigidbody2D.freezeRotation = true;
        physicsMaterial2D.bounciness = UnityEngine.Random.Range(BouncingCard.minBounciness, BouncingCard.maxBounciness);
      }
      // The collider is sized from the card's RectTransform rect, so it matches the card's drawn
      // size.
      boxCollider2D.size = card.GetRectTransform().rect.size;
      boxCollider2D.sharedMaterial = physicsMaterial2D;
      Vector2 vector2 = new Vector2(UnityEngine.Random.Range(BouncingCard.minHorizontalForce, BouncingCard.maxHorizontalForce), UnityEngine.Random.Range(BouncingCard.minVerticalForce, BouncingCard.maxVerticalForce));
      // Integer Range(-50, 52) yields -50..51, and 51 of those 102 values are <= 0, so the push
      // goes left exactly half the time.
      if (UnityEngine.Random.Range(-50, 52) <= 0)
        vector2.x *= -1f;
      rigidbody2D.AddForce(vector2);
    }

    public void Cleanup()
    {
      // The material created in the constructor is destroyed separately from the GameObject.
      UnityEngine.Object.Destroy(this.card.GetComponent<BoxCollider2D>().sharedMaterial);
      UnityEngine.Object.Destroy(this.card.gameObject);
    }

    public void Update()
    {
      // Nothing changes for the first eight seconds after spawning.
      if ((double) this.startTime + (double) BouncingCard.animationLifeTime >= (double) Time.time)
        return;
      // Moving to the non-colliding layer lets the card drop through whatever it was bouncing on.
      this.card.gameObject.layer = LayerMask.NameToLayer("playingCardNoCollide");
      // Only after falling below world y -10 is the card flagged. RemoveOldBounceAnimation does
      // the actual destruction.
      if ((double) this.card.transform.position.y >= -10.0)
        return;
      this.markedForDelete = true;
    }
  }


/// <summary>
/// Drives the cascade: spawns BouncingCards into a queue, updates them each frame and removes
/// flagged ones from the front.
/// </summary>
public class CascadeClassic : EndGameAnimation
  {
    public static string CascadeClassicPrefab = "Prefabs/Game/CascadeAnimation";
    private float unlockTouchTime;
    private float nextBounceTime;
    public GameObject renderTexture;
    private Queue<BouncingCard> bouncingCards = new Queue<BouncingCard>();
    private List<Rank> ranks = new List<Rank>();
    private List<Suit> suits = new List<Suit>();
    private bool animationPlaying;
    private static float minTimeBetweenJumps = 1.5f;
    private static float maxTimeBetweenJumps = 3f;

    /// <summary>
    /// Caches every Rank and Suit value so spawning can pick one by random index.
    /// </summary>
    private void Awake()
    {
      foreach (Rank rank in System.Enum.GetValues(typeof(Rank)))
        this.ranks.Add(rank);
      foreach (Suit suit in System.Enum.GetValues(typeof (Suit)))
        this.suits.Add(suit);
    }

    public override void StartAnimation(SolitaireGameController aController)
    {
      base.StartAnimation(aController);
      this.animationPlaying = true;
      // Taps through EndAnimation are ignored until minimumEndGameAnimateTime has passed.
      this.unlockTouchTime = Time.time + SolitaireConfigValues.minimumEndGameAnimateTime;
      // The render texture object is moved into the controller's container and made to fill it.
      // Scale and position are reset after the reparent because worldPositionStays is true.
      this.renderTexture.transform.SetParent(this.controller.EndGameAnimationContainer, true);
      this.renderTexture.transform.localScale = Vector3.one;
      this.renderTexture.GetRectTransform().sizeDelta = this.controller.EndGameAnimationContainer.rect.size;
      this.renderTexture.transform.localPosition = Vector3.zero;
    }

    public void EndAnimation()
    {
      // Ignores calls before unlockTouchTime or once the animation has ended, so the popup is
      // requested only once.
      if ((double) Time.time <= (double) this.unlockTouchTime || !this.animationPlaying)
        return;
      this.animationPlaying = false;
      this.controller.ShowEndGamePopup();
    }

    private void Update()
    {
      // Only spawning depends on animationPlaying. Removal and updates continue so cards already
      // in flight finish.
      if (this.animationPlaying)
        this.AddNewBounceAnimation();
      this.RemoveOldBounceAnimation();
      this.UpdateAnimations();
    }

    private void UpdateAnimations()
    {
      foreach (BouncingCard bouncingCard in this.bouncingCards)
        bouncingCard.Update();
    }

    private void AddNewBounceAnimation()
    {
      // nextBounceTime starts at 0, so the first card appears on the first frame with Time.time
      // above 0.
      if ((double) Time.time <= (double) this.nextBounceTime)
        return;
      this.nextBounceTime = Time.time + UnityEngine.Random.Range(CascadeClassic.minTimeBetweenJumps, CascadeClassic.maxTimeBetweenJumps);
      // Integer Random.Range excludes the upper bound, so every index stays in range as long as
      // the list is non-empty.
      this.bouncingCards.Enqueue(new BouncingCard(this.foundationPiles[UnityEngine.Random.Range(0, this.foundationPiles.Count)].transform, this.suits[UnityEngine.Random.Range(0, this.suits.Count)], this.ranks[UnityEngine.Random.Range(0, this.ranks.Count)]));
    }

    private void RemoveOldBounceAnimation()
    {
      // Only the head of the queue is checked, and at most one card is removed per frame. A
      // flagged card behind an unflagged one waits until the head is gone.
      if (this.bouncingCards.Count <= 0 || !this.bouncingCards.Peek().markedForDelete)
        return;
      this.bouncingCards.Peek().Cleanup();
      this.bouncingCards.Dequeue();
    }
  }
