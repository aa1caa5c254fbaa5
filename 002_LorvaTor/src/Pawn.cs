/*
 * Drives one board piece's look and animation. SetupPawn records the owner, and SetPawnColor tints
 * every child renderer's material with the red or blue palette. The highlight methods toggle an
 * overlay alpha and a tutorial animator flag. Move, attack and death animations are fired through
 * DOTween sequences that wait one second before invoking the optional callback, so callers can
 * chain game logic after the animation.
 */
using System;
using UnityEngine;
using DG.Tweening;
using LorvaTor.Audio;

public class Pawn : MonoBehaviour
{
    /// <summary>
    /// Fill and outline palette per side; SetPawnColor reads these, so Inspector edits change pawn
    /// colors.
    /// </summary>
    public Color RedColor = new Color(0.87f, 0.063f, 0.059f);
    public Color RedOutlineColor = new Color(0.251f, 0, 0);
    public Color BlueColor = new Color(0.235f, 0.533f, 0.894f);
    public Color BlueOutlineColor = new Color(0.047f, 0.122f, 0.212f);

    [Header("Colors")]
	//Color
	public EPlayerColor Color;

    [HideInInspector]
    public OnitamaPlayer PlayerOwner;
    public bool IsKingPawn = false;

    public Material PawnMaterial;
    public GameObject PawnMesh;
    public GameObject PawnParticleSystem;

    [Header("Animations")]
    public Animator Animator;
    public Animator ShadowAnimator;

    public void SetupPawn(OnitamaPlayer aOwner)
    {
        PlayerOwner = aOwner;
    }

    /// <summary>
    /// Set pawn to colour
    /// </summary>
    /// <param name="aColor"></param>
    public void SetPawnColor(EPlayerColor aColor)
    {
        Color = aColor;

        Color lColor;
        Color lOutlineColor;
        switch (aColor)
        {
            case EPlayerColor.Red:
            lColor = RedColor;
            lOutlineColor = RedOutlineColor;
            break;
            case EPlayerColor.Blue:
            // Any value other than Red gets the blue palette.
            default:
            lColor = BlueColor;
            lOutlineColor = BlueOutlineColor;
            break;
        }
        Component[] lRenderers = gameObject.GetComponentsInChildren(typeof(Renderer));
        foreach (Renderer lRenderer in lRenderers)
        {
            // Renderer.material instantiates a per-renderer material copy, so tinting one pawn
            // leaves others sharing the asset unchanged.
            var material = lRenderer.material;
            material.SetColor("_Color", lColor);
            material.SetColor("_OutlineColor", lOutlineColor);
        }
    }

    public void RotateShadow()
    {
        ShadowAnimator.SetTrigger("Rotate");
    }

    /// <summary>
    /// With aAnimate false, only the overlay is applied, leaving the animator's TutorialSelected
    /// flag as it was.
    /// </summary>
    public void HighlightPawn(bool aAnimate = true)
    {
        //Overlay transparant highlight on the pawn
        if(aAnimate){
            Animator.SetBool("TutorialSelected" ,true);
        }

        Component[] parentsWithRenderers = gameObject.GetComponentsInChildren(typeof(Renderer));
        if (parentsWithRenderers != null) {
            foreach (Renderer parentRenderer in parentsWithRenderers) {
                parentRenderer.material.SetFloat("_OverlayAlpha", 1f);
            }
        }
    }

    public void SetPawnOnHighlightLayer()
    {
        // Moves the mesh, the particle root and its direct children to the WinningPawn layer;
        // deeper descendants keep their layer.
        PawnMesh.GetComponentInChildren<MeshRenderer>().gameObject.layer = LayerMask.NameToLayer("WinningPawn");
        PawnParticleSystem.layer = LayerMask.NameToLayer("WinningPawn");
        foreach (Transform child in PawnParticleSystem.transform)
        {
            child.gameObject.layer = LayerMask.NameToLayer("WinningPawn");
        }
    }

    public void TriggerMoveAnimationSequence(bool aKillPawn = false, Action aCallback = null)
    {
        // The callback runs one second after the trigger, independent of the animator clip length.
        DOTween.Sequence()
        .AppendCallback(() => {
            Animator.SetTrigger(aKillPawn ? "Attack" : "Move");
        })
        .AppendInterval(1f)
        .AppendCallback(() => {
            if (aCallback != null) aCallback();
        });
    }

    public void TriggerDeathAnimation(Action aCallback = null)
    {
        DOTween.Sequence()
        .AppendCallback(() => {
            Animator.SetTrigger("Death");
        })
        .AppendInterval(1f)
        .AppendCallback(() => {
            // The capture sound plays with the callback, after the one-second wait, not at the
            // start of the death animation.
            AudioInterface.PlaySound("Onitama_Capture");
            if (aCallback != null) aCallback();
        });
    }

    public void RemoveHighlight()
    {
        // Undoes both parts of HighlightPawn, clearing the animator flag unconditionally.
        Animator.SetBool("TutorialSelected" ,false);
        Component[] parentsWithRenderers = gameObject.GetComponentsInChildren(typeof(Renderer));
        if (parentsWithRenderers != null) {
            foreach (Renderer parentRenderer in parentsWithRenderers) {
                parentRenderer.material.SetFloat("_OverlayAlpha", 0f);
            }
        }
    }
}
