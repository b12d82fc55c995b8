/*
 * Ultimate that calls down a blizzard of ice spells. Besides coming from kills, mana regenerates
 * each second on the owner. Using the ultimate picks random points above the player on the owner
 * and sends them to every client in an RPC, so all clients spawn spells at the same places. The
 * RPC stores the points, grants invincibility and fires an animator trigger; IniciarUltimate then
 * reads the stored points and spawns the spells one by one.
 */
using System.Collections;
using Photon.Pun;
using UnityEngine;

public class UltimateMago : Ultimate
{
    [Header("Mana")]
    public int manaPorSegundo = 5;

    [Header("Ultimate Mago")]
    public GameObject magiaGelo;
    public int totalMagias = 20;
    public float intervaloSpawn = 0.4f;
    public float rangeMax = 20f;
    public float alturaMax = 15f;

    private float timerMana;
    private Animator anim;
    private Vector3[] posicoesMagia;

    protected override void Awake() {
        base.Awake();
        anim = GetComponent<Animator>();
    }

    protected override void Start() {
        base.Start();
        // maximo / 10 is integer division: both 1000 and 1005 give 100.
        AddPontos(Mathf.RoundToInt(maximo / 10)); // Começa com 10% da mana afinal tem que aprender a usa-la :)
        // Turns the height into an absolute y: for a player at y 0.5, spells spawn between 12.5
        // and 15.5.
        alturaMax += anim.transform.position.y;
    }

    void Update()
    {
        if (GameManager.jogoPausado) { return; }
        if (!photonView.IsMine) { return; }
        RecuperarMana();
        AtualizarUI();
        ChecarInput();
    }

    private void RecuperarMana() {
        timerMana += Time.deltaTime;
        // Each full second adds manaPorSegundo, 5 by default; AddPontos ignores it once the bar is
        // full.
        if (timerMana >= 1)
        {
            AddPontos(manaPorSegundo);
            timerMana = 0f;
        }
    }

    public override void UsarUltimate()
    {
        base.UsarUltimate();
        posicoesMagia = new Vector3[totalMagias];
        Vector3 posicaoPlayer = vidaJogador.transform.position;
        for (int i = 0; i < totalMagias; i++)
        {
            // Each point lies in a 40 × 40 square centred on the player, at most 3 units below
            // alturaMax.
            posicoesMagia[i] = new Vector3(Random.Range(posicaoPlayer.x - rangeMax, posicaoPlayer.x + rangeMax), Random.Range(alturaMax - 3, alturaMax), Random.Range(posicaoPlayer.z - rangeMax, posicaoPlayer.z + rangeMax));
        }

        if (PhotonNetwork.OfflineMode)
        {
            UsarUltimatePUN(posicoesMagia);
        }
        else
        {
            photonView.RPC("UsarUltimatePUN", RpcTarget.All, new object[] { posicoesMagia });
        }
    }

    [PunRPC]
    void UsarUltimatePUN(Vector3[] posicoesMagia)
    {
        this.posicoesMagia = posicoesMagia;
        SoundManager.Instance.PlaySFX(clipIdUltimate, 0.4f, 1f, 0f);
        // 20 × 0.4 + 5 = 13 s, covering the 8 s of spawns and the extra second after them.
        vidaJogador.FicarInvensivel((totalMagias * intervaloSpawn) + 5);
        anim.SetTrigger("ativarUltimate");
    }

    /// <summary>
    /// Must run after UsarUltimatePUN has stored posicoesMagia.
    /// </summary>
    public void IniciarUltimate() {
        StartCoroutine(IniciarNevasca());
    }

    IEnumerator IniciarNevasca() {
        AtivarEfeitos(true);
        for (int i = 0; i < totalMagias; i++) {
            SoundManager.Instance.PlaySFXAt(82, posicoesMagia[i], 1f, 1f, 0.15f, 1f, 2f);
            Instantiate(magiaGelo, posicoesMagia[i], magiaGelo.transform.rotation);
            yield return new WaitForSeconds(intervaloSpawn);
        }
        // The effects stay on for one more second after the last spell.
        yield return new WaitForSeconds(1);
        AtivarEfeitos(false);
    }

}
