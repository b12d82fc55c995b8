/*
 * Staff variant with orbiting spheres. Init detaches the spheres' pivot under the player's
 * animator parent, and FixedUpdate spins it and keeps it at the player's position plus a vertical
 * offset. A normal attack fires the base projectile plus one from each active sphere along its
 * forward direction. A special activates the first inactive sphere; when all are active, it
 * instead fires the special projectile from the staff and from every sphere. Enabling, disabling
 * and destroying the staff show, hide and destroy the detached pivot.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;

public class CajadoEsferas : Cajado
{
    [Header("Cajado Esferas")]
    public Transform pivotEsferas;
    private Vector3 offsetEsferas;
    private Transform[] esferas;

    public override void Init()
    {
        base.Init();
        // The height comes from the two local y values: for example, 1 and 0.5 put the pivot 1.5
        // above the player.
        offsetEsferas = new Vector3(0, pivotEsferas.parent.localPosition.y + pivotEsferas.localPosition.y);
        // Reparenting frees the pivot from the weapon's rotation. The rotation reset starts the
        // orbit level.
        pivotEsferas.SetParent(anim.transform.parent);
        pivotEsferas.rotation = Quaternion.identity;
        esferas = new Transform[pivotEsferas.childCount];
        for (int c = 0; c < esferas.Length; c++)
            esferas[c] = pivotEsferas.GetChild(c);
    }

    private void FixedUpdate()
    {
        if (GameManager.jogoPausado || !initiated)
            return;

        GirarEsferas();
    }

    private void GirarEsferas()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the pivot turns 120
        // degrees per second.
        pivotEsferas.Rotate(Vector3.up * 120 * Time.deltaTime);
        pivotEsferas.position = transformJogador.position + offsetEsferas;
    }

    public override void Atacar()
    {
        base.Atacar();
        List<Vector3> posicoes = new List<Vector3>();
        List<Vector3> direcoes = new List<Vector3>();
        // Only active spheres fire. Their positions and directions are packed into arrays so one
        // RPC carries them all.
        for (int c = 0; c < esferas.Length; c++)
        {
            if (esferas[c].gameObject.activeInHierarchy)
            {
                posicoes.Add(esferas[c].position);
                direcoes.Add(esferas[c].forward);
            }
        }
        if(PhotonNetwork.OfflineMode)
            LancarMagiaEsferas(posicoes.ToArray(), direcoes.ToArray(), false);
        else
            photonView.RPC("LancarMagiaEsferas", RpcTarget.All, posicoes.ToArray(), direcoes.ToArray(), false);
    }

    [PunRPC]
    private void LancarMagiaEsferas(Vector3[] posicoes, Vector3[] direcoes, bool especial)
    {
        GameObject magia = especial ? this.magiaEspecialProjetil : this.magiaProjetil;
        for (int c = 0; c < posicoes.Length; c++)
        {
            GameObject instanciaEsfera = Instantiate(magia, posicoes[c], Quaternion.LookRotation(direcoes[c]));
            instanciaEsfera.GetComponent<Projetil>().SetDano(dano, anim.transform, identificador.IdJogador);
        }
    }

    public override void Especial()
    {
        estaAtacando = true;
        ativarEspecial = false;

        // Tenta procurar uma esfera desativada
        int index = -1;
        // Activates one sphere per special, the first inactive one in child order.
        for(int c = 0; c < esferas.Length; c++)
        {
            if (!esferas[c].gameObject.activeInHierarchy)
            {
                index = c;
                if(PhotonNetwork.OfflineMode)
                    AtivarEsfera(c);
                else
                    photonView.RPC("AtivarEsfera", RpcTarget.All, c);
                break;
            }
        }

        // Se não, dispara o cajado em versão especial
        if (index == -1)
        {
            Vector3 origem = ControleManager.usandoJoystick ? transform.position + offsetJoytick : transform.position;
            Vector3[] posicoes = new Vector3[esferas.Length];
            Vector3[] direcoes = new Vector3[esferas.Length];
            // Every sphere is active here, so each one fires the special projectile.
            for (int c = 0; c < esferas.Length; c++)
            {
                posicoes[c] = esferas[c].position;
                direcoes[c] = esferas[c].forward;
            }
            if (PhotonNetwork.OfflineMode)
            {
                LancarMagia(true, origem, ataqueRay.direction);
                LancarMagiaEsferas(posicoes, direcoes, true);
            }
            else
            {
                photonView.RPC("LancarMagia", RpcTarget.All, true, origem, ataqueRay.direction);
                photonView.RPC("LancarMagiaEsferas", RpcTarget.All, posicoes, direcoes, true);
            }
        }

        estaAtacando = false;
    }

    [PunRPC]
    private void AtivarEsfera(int index)
    {
        SoundManager.Instance.PlaySFXAt(87, esferas[index].transform.position, clipVolume, 1, 0.05f, 1, 2f);
        esferas[index].gameObject.SetActive(true);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        pivotEsferas.gameObject.SetActive(true);
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        pivotEsferas.gameObject.SetActive(false);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The pivot is no longer a child of the staff, so it must be destroyed on its own.
        Destroy(pivotEsferas.gameObject);
    }
}
