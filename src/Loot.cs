/*
 * A pickup that awards points to the player who touches it; subclasses add extra effects in
 * ColetarLoot. A Player-tagged trigger collects it once, while an Ima-tagged trigger makes it
 * glide toward that magnet until it is collected. When sumirAposTempo is on, it blinks near the
 * end of its lifetime and then disappears. Offline it is only deactivated, and OnEnable resets its
 * timer and blink state when it is enabled again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class Loot : MonoBehaviour
{
    public float tempoPickup = 5f;
    public int pontos = 10;
    public bool sumirAposTempo = true;
    public float clipVolume = 1f;

    public MeshRenderer meshRenderer;

    [Header("Audio")]
    public int clipIdColeta;

    public string nomeTextoLoot;

    private float timer;
    private bool jaPegou;
    private bool imaAtivado;
    private Transform destinoIma;
    private Vector3 offsetIma = new Vector3(0f, 1f, 0f);
    private bool piscando;
    private float tempoPiscando = 5f;

    private Vector3 defaultPosition;
    private Quaternion defaultRotation;
    private bool enableInicial = true;

    public virtual void ColetarLoot(GameObject jogador)
    {
        // Points go to the owner id from IdentificadorPlayer, so the collecting object must carry
        // that component.
        int idJogador = jogador.GetComponent<IdentificadorPlayer>().IdJogador;
        Score.Instance.AddScore(pontos, idJogador, true);
    }

    private void Update()
    {
        if (GameManager.jogoPausado)
            return;

        if (imaAtivado)
        {
            // The pickup moves exponentially toward a point one unit above the magnet, and the
            // lifetime timer is frozen while it is pulled.
            transform.position = Vector3.Lerp(transform.position, destinoIma.position + offsetIma, 7f * Time.deltaTime);
        }
        else if (sumirAposTempo)
        {
            timer += Time.deltaTime;
            if (timer >= tempoPickup)
            {
                DesativarLoot();
            }
            else if (!piscando && timer >= tempoPickup - tempoPiscando)
            {
                piscando = true;
                StartCoroutine(PiscarLoot());
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && !jaPegou)
        {
            SoundManager.Instance.PlaySFXAt(clipIdColeta, transform.position, clipVolume, 1f, 0.1f, 1f, 4f);
            // From here on, jaPegou blocks any later trigger from collecting or attracting this
            // pickup until it is enabled again.
            jaPegou = true;
            imaAtivado = false;
            ColetarLoot(other.gameObject);
            if (!string.IsNullOrEmpty(nomeTextoLoot))
                LootManager.Instance.ShowTextLoot(nomeTextoLoot, transform.position, Quaternion.identity);

            DesativarLoot();
        }
        else if (other.CompareTag("Ima") && !jaPegou)
        {
            imaAtivado = true;
            destinoIma = other.gameObject.transform;
        }
    }

    private IEnumerator PiscarLoot()
    {
        int i = 1;
        while (tempoPiscando >= 0)
        {
            meshRenderer.enabled = false;
            // Each cycle hides the pickup and then shows it, each for 0.06 + 0.5/i seconds: 0.56 s
            // when i=1 and 0.31 s when i=2, shrinking toward 0.06.
            yield return new WaitForSeconds(0.06f + 0.5f / i);
            meshRenderer.enabled = true;
            float espera = 0.06f + 0.5f / i;
            yield return new WaitForSeconds(espera);
            // Only the shown interval is subtracted, so blinking lasts roughly twice
            // tempoPiscando; deactivating or destroying the object ends it earlier.
            tempoPiscando -= espera;
            i++;
        }
    }

    private void DesativarLoot()
    {
        if (Photon.Pun.PhotonNetwork.OfflineMode)
        {
            // Offline the object is kept and can be enabled again through OnEnable; online it is
            // destroyed.
            gameObject.SetActive(false);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnEnable()
    {
        // Cleared for every pickup, so one that does not vanish can be collected again after reuse.
        jaPegou = false;
        if (!sumirAposTempo)
            return;

        // The first enable records the spawn pose; later enables reset the lifetime, magnet and
        // blink state.
        if(enableInicial)
        {
            enableInicial = false;
            defaultPosition = transform.position;
            defaultRotation = transform.rotation;
        }
        else
        {
            timer = 0f;
            imaAtivado = false;
            piscando = false;
            tempoPiscando = 5f;
            meshRenderer.enabled = true;
            transform.position += defaultPosition;
            transform.rotation *= defaultRotation;
        }
    }
}
