/*
 * A character that can be unlocked. It swaps one or two skinned meshes between their original and
 * locked materials and saves its state through the character-specific SaveManager calls.
 */
using UnityEngine;

public class Personagem : ItemDesbloqueavel
{
    private Material matOriginal;

    public SkinnedMeshRenderer meshRenderer;
    public SkinnedMeshRenderer meshRenderer2;
    public int idPersonagem;

    public LojaRunas lojaRunas;

    private void Awake()
    {
        // When the character is unlocked, both renderers get this material from the first
        // renderer.
        matOriginal = meshRenderer.material;
    }

    private void Start()
    {
        // Applies the current unlock state to the meshes once at start.
        DesbloquearVisual();
    }

    public override void DesbloquearVisual()
    {
        if (desbloqueado || aceitaIAP)
        {
            meshRenderer.material = matOriginal;
            if (meshRenderer2 != null)
                meshRenderer2.material = matOriginal;

            // Runes are unlocked only when the character is actually unlocked, not when it is only
            // purchasable through aceitaIAP.
            if(desbloqueado)
            {
                lojaRunas.DesbloquearRunasPersonagem(idPersonagem);
            }
        }
        else
        {
            meshRenderer.material = matBloqueado;
            if (meshRenderer2 != null)
                meshRenderer2.material = matBloqueado;
        }
    }

    protected override void SalvarDesbloqueavel(string key, bool desbloqueado, bool gravar)
    {
        SaveManager.Instance.SalvarDesbloqueavelPersonagem(key, desbloqueado, gravar);
    }

    protected override bool GetDesbloqueavel(string key)
    {
        return SaveManager.Instance.GetDesbloqueavelPersonagem(key);
    }
}
