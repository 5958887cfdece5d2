/*
 * A touchable sprite showing its weight as text and moved by DOTween tweens; a touch puts it on
 * the plate or takes it off through PlaygroundController.
 */
using UnityEngine;
using DG.Tweening;

public class Character : InputBase
{
    public SpriteRenderer render;
    public TextMesh text;
    public MeshRenderer text_render;

    int weight;

    bool moving;

    public int Weight
    {
        get { return weight; }
        set { weight = value; }
    }

    public bool IsMoving
    {
        get { return moving; }
        set { moving = value; }
    }

    // Use this for initialization
    public void Init( Sprite _sprite, int _weight )
    {
        // The text goes on the sprite's sorting layer so both are ordered within the same layer.
        text_render.sortingLayerID = render.sortingLayerID;
        text_render.sortingOrder = 3;

        render.sprite = _sprite;

        Weight = _weight;
        text.text = Weight.ToString();

        EnableWeight( true );

        gameObject.AddComponent<BoxCollider2D>();

        moving = false;
    }

    public void SetSprite( Sprite _sprite )
    {
        render.sprite = _sprite;
    }

    public void EnableWeight( bool enable )
    {
        // The weight shows only when both enable and the playground's NeedWeight are true.
        text.gameObject.SetActive( enable && PlaygroundController.Instance.NeedWeight );
    }

    public void DoLocalMove( Vector3 endValue, float time, TweenCallback action = null )
    {
        moving = true;
        // DOKill(false) stops a running move without completing it, so its callback never runs and
        // moving stays true until this new tween ends.
        transform.DOKill( false );
        transform.DOLocalMove( endValue, time, false ).OnComplete(
            () =>
            {
                moving = false;
                if ( action != null )
                    action();
            }
        );
    }

    public override bool OnTouchDown( Vector2 point )
    {
        // Touches are refused with false while this character or the list is moving, while the
        // playground animates, or before the game is ready.
        if ( IsMoving || PlaygroundController.Instance.IsListMoving || PlaygroundController.Instance.IsAnimating || !PlaygroundController.Instance.IsGameReady )
            return false;

        if ( !PlaygroundController.Instance.IsCharacterOnPlate( this ) )
            PlaygroundController.Instance.PutCharacterOnPlate( this );
        else
            PlaygroundController.Instance.RemoveCharacterFromPlate( this );

        return true;
    }
}
