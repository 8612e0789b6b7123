/*
 * Defines the item kinds and the base behaviour shared by every piece on the board. ManualStart
 * places a piece in a Cell and counts its color, and ClearCell undoes both. Killing runs Kill,
 * then CandyKill, KillRaw and KillSilent, and ends in the Delete coroutine, which destroys the
 * object after a second. Drop turns a piece into a physics body. A fall into the bottom border or
 * a Collector collects it and switches it to pinball mode, and it is destroyed once it leaves the
 * pinball bounds. Chain and gray states recolor the piece and block burning through CanBurn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public enum ItemKind
{
    Normal,
    Lock,
    Bomb,
    BombActive,
    QueueBomb,
    AnyColor,
    Missed,
    CollectorBomb,
    Finish,

    Infected,
    HiddenColor,
    Explode,
    Death,
    Linked,
    Obstacle,

    StickyBomb,

    Mirror1,
    Mirror2,

    Dna,
    Dna2,

    Explosive,

    None
}

public abstract class CandyObject : MonoBehaviour
{
    /// <summary>
    /// The cell holding this piece. ClearCell sets it back to null, and ClearCell runs on kill and
    /// on drop.
    /// </summary>
    internal Cell Cell;
    /// <summary>
    /// Set when a kill is put off because the piece is locked. KillSilent clears it.
    /// </summary>
    internal bool needToKill;
    internal bool killed;
    internal bool chain;
    internal bool gray;

    /// <summary>
    /// Shared by all pieces and bumped on each ManualStart, so every generated name ends in a
    /// different number.
    /// </summary>
    static int nameIndex = 0;


    Material material;
    SpriteRenderer spriteRenderer;

    /// <summary>
    /// While this is nonzero, CandyKill puts off any kill that is not forced.
    /// </summary>
    int locked;

    Color unlockedColor = Color.white;
    Color chainColor = Color.gray;
    Color grayedColor = new Color(0.25f, 0.25f, 0.25f);
    public float mass = 1;
    public abstract ItemKind GetKind();

    protected CandyObject()
    {
    }

    /// <summary>
    /// By default a burn kills the piece at once. Subclasses override it to queue work or to
    /// replace the piece first.
    /// </summary>
    protected virtual IEnumerator BurnPrivate()
    {
        Kill();
        yield break;
    }

    public virtual void OnConnectNeighbour(CandyObject obj)
    {
    }

    public virtual void OnConnectNeighbourAfterCheckBurn(CandyObject obj)
    {
    }

    public virtual bool OnPreHit()
    {
        return true;
    }

    public virtual void OnHit(CandyObject obj)
    {
    }

   
    /// <summary>
    /// A false result makes Drop stop before touching physics or the cell. Subclasses use it to
    /// replace or consume the piece instead of dropping it.
    /// </summary>
    public virtual bool OnDrop()
    {
        return true;
    }

    public virtual ColorKind GetColor()
    {
        return ColorKind.Random;
    }

    public virtual void AfterMove()
    {
    }

    public virtual void AfterStart()
    {
    }

    public void BurnCoroutine()
    {
        // The coroutine runs on the game logic object, so a later StopAllCoroutines on this piece
        // does not cut the burn short.
        The.gameLogic.StartCoroutine(this.BurnPrivate());
    }
    Renderer render;
    protected virtual bool HasColor()
    {
        return false;
    }

    /// <summary>
    /// Must run once after the piece's object is made. Reading render.material gives this renderer
    /// its own material instance, so the shader swap affects only this piece.
    /// </summary>
    public void ManualStart(Cell cell)
    {
        workflow = CandyWorkflow.OnBoard;
        
        render = transform.GetComponentInChildren<Renderer>();
        material = render.material;
        material.shader = GamePrefabs.instance.ObjectsShader;
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();

        SetCell(cell);
        
        // A piece with the base color at column 3, row 5 would be named like "3x5 Infected Random
        // 7".
        name = string.Format("{0}x{1} {2} {3} {4}", cell.column, cell.row, GetKind(), GetColor(), nameIndex++);
        // ClearCell makes the matching decrement, so a colored piece is counted once while it sits
        // on a cell.
        if (HasColor())
        {
            The.gameLogic.IncBallsByColor(GetColor());
        }
    }

    /// <summary>
    /// Takes the cell and snaps straight to its position.
    /// </summary>
    public void SetCell(Cell newCell, System.Action onReady = null, bool bounce = true, bool forced = false)
    {
        SetCellRaw(newCell);
        NormalizePosition();
    }

    void NormalizePosition()
    {
        transform.localPosition = Cell.localPosition;
    }

    public void SetCellRaw(Cell newCell)
    {
        // An occupied cell is only logged; the new piece takes it anyway, and leaves its old one.
        if (newCell.candy != null && newCell.candy != this)
        {
            Debug.LogError("Replacing candy " + newCell.candy + " with " + this + " at " + newCell);
        }
        // The old cell is released only if it still points here, so a piece already moved into it
        // stays linked.
        if (Cell != null && Cell.candy == this)
        {
            Cell.candy = null;
        }

        Cell = newCell;
        Cell.candy = this;
    }

    public void ClearCell()
    {
        // Does nothing if the cell was already taken by another piece. The empty-cell callback and
        // the color decrement happen only for the owning piece.
        if (Cell == null || Cell.candy == null) return;
        if (Cell.candy == this)
        {
            Cell.candy = null;
            The.gameLogic.OnEmptyCell(Cell);
            Cell = null;
            if (HasColor())
            {
                The.gameLogic.DecBallsByColor(GetColor());
            }
        }
    }



    /// <summary>
    /// An unlocked piece, or a forced kill, dies now. A locked piece only plays the effect and is
    /// marked needToKill, once.
    /// </summary>
    public void CandyKill(bool forced, bool stopCoroutines, bool effect)
    {
        if (locked == 0 || forced)
        {
            KillRaw(stopCoroutines, effect);
        }
        else if (!needToKill)
        {
            if (effect)
            {
                KillEffect();
            }
            needToKill = true;
        }
    }

    public virtual void Kill()
    {
        CandyKill(false, true, true);
    }

    /// <summary>
    /// Tells the cell before the silent kill. HiddenColor, Lock and Infected call KillSilent
    /// directly, which skips that notice when a piece is swapped in place.
    /// </summary>
    public void KillRaw(bool stopCoroutines, bool effect)
    {
        if (!killed)
        {
            OnCandyKilled();
            KillSilent(stopCoroutines, effect);
        }
    }

    protected void OnCandyKilled()
    {
        if (Cell != null)
        {
            Cell.OnCandyKilled();
        }
    }

    public void KillSilent(bool stopCoroutines, bool effect)
    {
        if (killed)
        {
            Debug.LogWarning("Already killed?");
            return;
        }
        // Unity's overloaded equality makes this true for an object that is already destroyed.
        if (this == null)
        {
            Debug.LogWarning("Already killed");
            return;
        }
        // The cell is cleared first, so the color count and the empty-cell notice happen before
        // any stopping or destroying.
        ClearCell();
        needToKill = false;
        if (stopCoroutines)
        {
            StopAllCoroutines();
        }
        killed = true;
        StartCoroutine(Delete(effect));
    }

    /// <summary>
    /// With the effect, the piece shrinks over 0.8 s. Without it, it vanishes at once. Either way
    /// it is destroyed after 1 s, once its tweens are stopped.
    /// </summary>
    IEnumerator Delete(bool effect)
    {
        if (effect)
        {
            KillEffect();
        }
        else
        {
            transform.localScale = UnityEngine.Vector3.zero;
        }
        yield return new WaitForSeconds(1);
        iTween.Stop(gameObject);
        Destroy(gameObject);
    }

    IEnumerator Hide()
    {
        NGUITools.SetActive(gameObject, false);
        yield break;
    }

    bool killEffectPlayed;

    void KillEffect()
    {
        // The flag stops the effect from running twice when a put-off kill later reaches Delete.
        if (killEffectPlayed) return;
        killEffectPlayed = true;
        gameObject.layer = LayerMask.NameToLayer("Drop");
        // Disabling the collider keeps a dying piece from hitting the falling pieces.
        collider2D.enabled = false;
        iTween.ScaleTo(gameObject, UnityEngine.Vector3.zero, 0.8f);
        Instantiate(GamePrefabs.instance.starParticles, transform.position, UnityEngine.Quaternion.identity);
    }

    CandyWorkflow workflow;
    Timer dropFreezeTimer;
    /// <summary>
    /// The kind must match exactly. A piece whose color is Random fits a target of its kind in any
    /// color.
    /// </summary>
    public virtual bool Fit(ItemCount target)
    {
        var color = GetColor();
        var kind = GetKind();
        return target.ItemKind == kind && (target.Color == color || color == ColorKind.Random);
    }

    public void Drop()
    {
        // The game-logic object counter is bumped only for pieces that really fall. OnCollect
        // lowers it again.
        if (!OnDrop()) return;

        The.gameLogic.IncObject();

        // Adds a Rigidbody2D only if none exists, then sets up a dynamic body with gravity 1 and
        // mass 1 and continuous collision checks.
        if (gameObject.rigidbody2D == null)
        {
            gameObject.AddComponent<Rigidbody2D>();
        }
        rigidbody2D.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
        rigidbody2D.gravityScale = 1;
        rigidbody2D.mass = 1;
        rigidbody2D.isKinematic = false;

        gameObject.layer = LayerMask.NameToLayer("Drop");

        ClearCell();


        SoundUtils.PlaySound(SoundFxManager.instance.ballDisconnect, 1);
        workflow = CandyWorkflow.Dropped;
    }
    public void OnCollisionEnter2D(Collision2D collision)
    {
        // In pinball mode, only BottomBorder2 ends the piece. Any other contact just plays a
        // sound.
        if (workflow == CandyWorkflow.Pinball)
        {
            if (collision.collider.name == "BottomBorder2")
            {
                EndPinball();
                SoundUtils.PlaySound(SoundFxManager.instance.pinballBallCollected, 1);
            }
            else
            {
                SoundUtils.PlaySound(SoundFxManager.instance.ballCollide, 1);
            }
            return;
        }
        // A hit on BottomBorder collects the piece with no score. A Collector awards its score
        // before collecting.
        if (collision.collider.name == "BottomBorder")
        {
            SoundUtils.PlaySound(SoundFxManager.instance.ballEnteredPot, 1);
            OnCollect();
        }
        else
        {
            var collector = collision.collider.GetComponent<Collector>();
            if (collector != null)
            {
                collector.SpawnScore(GetColor());
                SoundUtils.PlaySound(SoundFxManager.instance.ballEnteredPot, 1);
                OnCollect();
            }
            else
            {
                SoundUtils.PlaySound(SoundFxManager.instance.ballCollide, 1);
            }
        }
    }

    /// <summary>
    /// Hides the piece, zeroes its velocity and switches it to pinball mode. The collected ball is
    /// recorded before the object is hidden.
    /// </summary>
    void OnCollect()
    {
        The.gameLogic.AddCollectedBall(gameObject);
        The.gameLogic.DecObject();
        workflow = CandyWorkflow.Pinball;
        rigidbody2D.velocity = UnityEngine.Vector2.zero;
        StartCoroutine(Hide());
        The.gameLogic.Unlock();
    }

    /// <summary>
    /// Works like OnCollect but leaves the object counter and Unlock alone. It needs a Rigidbody2D
    /// already on the object, because velocity is set before the body is set up.
    /// </summary>
    public void ForcePinballMode()
    {
        The.gameLogic.AddCollectedBall(gameObject);
        workflow = CandyWorkflow.Pinball;
        rigidbody2D.velocity = UnityEngine.Vector2.zero;
        StartCoroutine(Hide());
        rigidbody2D.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
        rigidbody2D.gravityScale = 1;
        rigidbody2D.mass = 1;
        rigidbody2D.isKinematic = false;

        gameObject.layer = LayerMask.NameToLayer("Drop");
    }

  
    /// <summary>
    /// Does nothing if the piece is already chained. Repaint lets subclasses tint extra sprites as
    /// well.
    /// </summary>
    public virtual void SetChain()
    {
        if (chain) return;
        chain = true;
        spriteRenderer.color = chainColor;
        Repaint(chainColor);
    }
    public void RemoveChain()
    {
        if (!chain) return;
        chain = false;
        spriteRenderer.color = unlockedColor;
        Repaint(unlockedColor);
    }

    /// <summary>
    /// A piece that is chained or gray cannot burn.
    /// </summary>
    public bool CanBurn()
    {
        return !chain && !gray;
    }

    public void SetGray()
    {
        // The chain is removed first, so the gray tint wins and only one of the two states is
        // shown.
        RemoveChain();
        gray = true;
        spriteRenderer.color = grayedColor;
        Repaint(grayedColor);
    }

    public void UnsetGray()
    {
        gray = false;
        spriteRenderer.color = unlockedColor;
        Repaint(unlockedColor);
    }

    protected virtual void Repaint(UnityEngine.Color color)
    {

    }

    /// <summary>
    /// A pinball piece that gets farther than pinballBoundsRadius from the bounds center ends its
    /// pinball run.
    /// </summary>
    void Update()
    {
        switch (workflow)
        {
            case CandyWorkflow.Pinball:
                if (UnityEngine.Vector2.Distance(transform.position, The.gameLogic.pinballBoundsCenter) > The.gameLogic.pinballBoundsRadius)
                {
                    EndPinball();

                }
                break;
            case CandyWorkflow.Dropped:
                // A dropped piece that stays below 0.0001 speed starts a Timer(1). When that timer
                // ends, the piece gets a random push. Any movement drops the timer.
                if (rigidbody2D.velocity.magnitude < 0.0001f)
                {
                    if (dropFreezeTimer == null)
                    {
                        dropFreezeTimer = new Timer(1);
                    }
                    else
                    {
                        if (dropFreezeTimer.IsEnded())
                        {
                            // The first push is up to ±10 on each axis, the next up to ±20, then
                            // ±40. freezeForce keeps doubling and is not reset when the piece
                            // moves again.
                            rigidbody2D.AddForce(new UnityEngine.Vector2(UnityEngine.Random.Range(-freezeForce, freezeForce), UnityEngine.Random.Range(-freezeForce, freezeForce)));
                            freezeForce *= 2;
                            dropFreezeTimer = null;
                        }
                    }
                }
                else
                {
                    dropFreezeTimer = null;
                }
                break;
        }
    }
    float freezeForce = 10;
    public void EndPinball()
    {
        // PinballUnlock runs before the object is destroyed.
        The.gameLogic.PinballUnlock();
        Destroy(gameObject);
    }


    public void OnNeighbourConnectAnimation(UnityEngine.Vector3 localPosition)
    {
        StartCoroutine(NeighbourAnimation(localPosition));
    }

    /// <summary>
    /// Snaps to the cell first, so a push that was cut off does not leave the piece away from its
    /// place. The push takes 0.2 s and the return 0.4 s.
    /// </summary>
    IEnumerator NeighbourAnimation(UnityEngine.Vector3 localPosition)
    {
        var duration = 0.2f;

        NormalizePosition();

        var initialPos = transform.localPosition;

        // push
        var dir = transform.localPosition - localPosition;

        // The push length is 1/(4·|dir|), so nearer pieces are pushed harder. At a distance of 0.5
        // the push is 0.5; at 2 it is 0.125.
        var force = dir / (4 * dir.magnitude * dir.magnitude);
        TweenPosition tweenPosition = TweenPosition.Begin(gameObject, duration, transform.localPosition + force);
        tweenPosition.method = UITweener.Method.EaseInOut;
        yield return new WaitForSeconds(duration);
        // return back
        tweenPosition = TweenPosition.Begin(gameObject, duration*2, initialPos);
        tweenPosition.method = UITweener.Method.EaseInOut;
        yield return new WaitForSeconds(duration*2);
    }

    public virtual bool ImmuneToInfected()
    {
        return false;
    }
}

/// <summary>
/// A piece with a fixed color, set before the base start so that naming and color counting see it.
/// </summary>
public abstract class ColorCandy : BaseColorCandy
{
    internal ColorKind Color;

    protected ColorCandy()
    {
    }
    public void ManualStart(Cell cell, ColorKind color)
    {
        // Must come before base.ManualStart, which reads GetColor for the name and the color
        // count.
        Color = color;
        base.ManualStart(cell);
    }
    public override ColorKind GetColor()
    {
        return Color;
    }
    
    /// <summary>
    /// Pieces that are killed, or marked to be killed, never match, so a dying piece is not counted
    /// as a fit.
    /// </summary>
    public override bool FitColor(ColorKind checkColor)
    {
        return !killed && !needToKill && Color == checkColor;
    }
}
