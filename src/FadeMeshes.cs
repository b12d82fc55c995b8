/*
 * Makes a set of meshes see-through while any Player-tagged collider is inside this object's
 * trigger, then restores them. Awake stores each renderer's starting material. The first player in
 * swaps in the fade materials and disables the blocking colliders. The last player out puts the
 * stored materials back and re-enables those colliders. The list of players inside is what tells
 * one leaving player apart from the last one.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class FadeMeshes : MonoBehaviour
{
    public MeshRenderer[] meshes;
    public Collider[] colliders;
    [Tooltip("Todas as meshes usarao o mesmo material de fade?")]
    public bool mesmoMaterial;
    public Material[] materials;
    /// <summary>
    /// Filled in Awake at the same indices as meshes, so the restore loop on exit lines up by
    /// index.
    /// </summary>
    Material[] matOriginais;

    /// <summary>
    /// Guards against redoing the swap when another player enters while the meshes are already
    /// faded.
    /// </summary>
    bool estaTransparente;

    /// <summary>
    /// Counts entries, not distinct players: a transform that enters twice is added twice and must
    /// exit twice before the meshes turn opaque.
    /// </summary>
    List<Transform> jogadoresDentro = new List<Transform>();

    void Awake()
    {
        matOriginais = new Material[meshes.Length];
        for (int i = 0; i < meshes.Length; i++)
        {
            matOriginais[i] = meshes[i].material;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // entra no trigger
        // se estiver opaco, fica transparente
        // salva jogador na lista
        if (other.CompareTag("Player"))
        {
            jogadoresDentro.Add(other.transform);

            if (!estaTransparente)
            {
                estaTransparente = true;

                if (!mesmoMaterial)
                {
                    // Per-mesh mode: materials[i] pairs with meshes[i], so materials needs at
                    // least as many entries as meshes.
                    for (int i = 0; i < meshes.Length; i++)
                    {
                        // setando todos os materiais pro fade
                        meshes[i].material = materials[i];
                    }
                }
                else
                {
                    for (int i = 0; i < meshes.Length; i++)
                    {
                        // setando todas as mesh com o primeiro material do array
                        meshes[i].material = materials[0];
                    }
                }
                
                
                // desativando colliders bloqueadores
                if(colliders != null) {
                    for(int i = 0; i < colliders.Length; i++) {
                        colliders[i].enabled = false;
                    }
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        // sai do trigger
        // remove da lista
        // se a lista estiver vazia, não há jogadores dentro do trigger -> fica opaco
        if (other.CompareTag("Player"))
        {
            // Removing a transform that is not in the list changes nothing, yet the count check
            // below still restores the meshes whenever the list is empty.
            jogadoresDentro.Remove(other.transform);
            
            if (jogadoresDentro.Count == 0)
            {
                estaTransparente = false;

                for (int i = 0; i < meshes.Length; i++)
                {
                    // setando de volta todos os materiais
                    meshes[i].material = matOriginais[i];
                }

                // ativando colliders bloqueadores
                if(colliders != null) {
                    for(int i = 0; i < colliders.Length; i++) {
                        colliders[i].enabled = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Switches the stored materials to alpha blending in place. The colour is blended as source
    /// alpha over one minus source alpha, depth writes are off, the alpha-blend keyword is on and
    /// the render queue is 3000.
    /// </summary>
    void SetMaterialTransparent()
    {
        for (int i = 0; i < matOriginais.Length; i++)
        {
            matOriginais[i].SetFloat("_Mode", 2);
            matOriginais[i].SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            matOriginais[i].SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            matOriginais[i].SetInt("_ZWrite", 0);
            matOriginais[i].DisableKeyword("_ALPHATEST_ON");
            matOriginais[i].EnableKeyword("_ALPHABLEND_ON");
            matOriginais[i].DisableKeyword("_ALPHAPREMULTIPLY_ON");
            matOriginais[i].renderQueue = 3000;
        }
    }

    /// <summary>
    /// Undoes that blending setup; a render queue of -1 makes each material fall back to its
    /// shader's own queue.
    /// </summary>
    void SetMaterialOpaque()
    {
        for (int i = 0; i < matOriginais.Length; i++)
        {
            matOriginais[i].SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
            matOriginais[i].SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
            matOriginais[i].SetInt("_ZWrite", 1);
            matOriginais[i].DisableKeyword("_ALPHATEST_ON");
            matOriginais[i].DisableKeyword("_ALPHABLEND_ON");
            matOriginais[i].DisableKeyword("_ALPHAPREMULTIPLY_ON");
            matOriginais[i].renderQueue = -1;
        }
    }
}
