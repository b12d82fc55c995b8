/*
 * A map that can be unlocked. Its renderers show the original material when it is unlocked or
 * purchasable and the locked material otherwise, and its unlock state is stored through the
 * map-specific SaveManager calls.
 */
using UnityEngine;

public class Mapa : ItemDesbloqueavel
{   
    public MeshRenderer[] meshRenderers;
    private Material matOriginal;

    private void Awake()
    {
        // Only the first renderer's material is cached and then applied to all of them, so
        // meshRenderers must not be empty.
        matOriginal = meshRenderers[0].material;
    }

    public override void DesbloquearVisual()
    {
        if (desbloqueado || aceitaIAP)
        {
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                meshRenderers[i].material = matOriginal;
            }
        }
        else
        {
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                meshRenderers[i].material = matBloqueado;
            }
        }
    }

    protected override void SalvarDesbloqueavel(string key, bool desbloqueado, bool gravar)
    {
        SaveManager.Instance.SalvarDesbloqueavelMapa(key, desbloqueado, gravar);
    }

    protected override bool GetDesbloqueavel(string key)
    {
        return SaveManager.Instance.GetDesbloqueavelMapa(key);
    }
}
