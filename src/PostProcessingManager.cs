using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;

// Esse script precisa ser adicionado ao PostProcessing, ele contem os profiles que muda a cor da tela
// Esse script é o responsável por por em prática esse efeito de mudar a cor da tela
public class PostProcessingManager : MonoBehaviour
{
    PostProcessingBehaviour postBehaviour;
    PostProcessingProfile profileInstancia;
    PostProcessingProfile profileOriginal;

    List<PostProcessingProfile> profilesAdicionados;

    void Awake()
    {
        postBehaviour = GetComponent<PostProcessingBehaviour>();
        profileOriginal = postBehaviour.profile;
        // The profile is cloned so runtime changes never touch the shared asset. profileOriginal
        // keeps the values to restore.
        profileInstancia = Instantiate(postBehaviour.profile);
        postBehaviour.profile = profileInstancia;
        profilesAdicionados = new List<PostProcessingProfile>();
    }

    public void AddCustomProfile(PostProcessingProfile customProfile)
    {
        // Profiles act as a stack, and the most recently added one is shown.
        SetCustomProfile(customProfile);
        profilesAdicionados.Add(customProfile);
    }

    public void RemoveCustomProfile(PostProcessingProfile customProfile)
    {
        // Removing a profile reapplies the topmost remaining one, or the original once the list is
        // empty. A duplicate add needs a matching remove.
        profilesAdicionados.Remove(customProfile);

        if (profilesAdicionados.Count != 0)
            SetCustomProfile(profilesAdicionados[profilesAdicionados.Count - 1]);
        else
            SetDefaultProfile();
    }

    void SetCustomProfile(PostProcessingProfile customProfile)
    {
        profileInstancia.colorGrading.enabled = customProfile.colorGrading.enabled;
        profileInstancia.colorGrading.settings = customProfile.colorGrading.settings;
    }

    void SetDefaultProfile()
    {
        profileInstancia.colorGrading.enabled = profileOriginal.colorGrading.enabled;
        profileInstancia.colorGrading.settings = profileOriginal.colorGrading.settings;
    }
}
