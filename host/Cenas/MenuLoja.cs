// The menu's store and rewards, as the scene holds them: the coin packs in the store panel (one
// ProductButton each, pointed at the Purchaser), and the daily reward object (Niobium DailyRewards
// with its interface, and the game's DailyRewardManager) with its claim button, the menu's ad
// button and the "no ad available" panel. Runs inside the scene build, before the objects wake.
using NiobiumStudios;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Menu
    {
        // The coin packs Purchaser sells, in the store's order.
        static readonly string[] Pacotes = { "moedas_1000", "moedas_5000", "moedas_10000", "moedas_50000" };

        // The daily prizes (coins), day 1 to 7, and the prize of a watched menu ad.
        public static readonly int[] PremiosDiarios = { 100, 150, 200, 300, 400, 500, 1000 };
        public const int PremioAnuncio = 100;

        static void LojaERecompensas(Cena c)
        {
            LojaProdutos(c);
            RecompensaDiaria(c);
        }

        /// <summary>The product buttons under Canvas/Loja/Produtos; the store shows them once the IAP service is ready.</summary>
        static void LojaProdutos(Cena c)
        {
            ProductsStore loja = GameObject.Find("ProductsStore").GetComponent<ProductsStore>();
            Transform produtos = loja.panelStore.transform.Find("Produtos");
            loja.products = new ProductButton[Pacotes.Length];
            for (int i = 0; i < Pacotes.Length; i++)
            {
                Button botao = C.Botao(Pacotes[i], produtos);
                ProductButton produto = botao.gameObject.Add<ProductButton>();
                produto.productID = Pacotes[i];
                produto.purchaser = c.purchaser;
                produto.button = botao;
                produto.textTitle = C.Texto("Titulo", botao.transform);
                produto.textPrice = C.Texto("Preco", botao.transform);
                produto.imageProduct = C.Imagem("Imagem", botao.transform);
                produto.spriteProduct = C.Sprite(Pacotes[i]);
                botao.gameObject.SetActive(false);
                loja.products[i] = produto;
            }
        }

        /// <summary>
        /// The daily reward object: DailyRewards (the prizes), DailyRewardsInterface (claim button
        /// and prize popup) and DailyRewardManager (credits the coins; the menu's ad button).
        /// </summary>
        static void RecompensaDiaria(Cena c)
        {
            GameObject painel = C.Ui("RecompensaDiaria", c.menu.transform);
            C.Texto("Titulo", painel.transform, "", "RECOMPENSA_DIARIA_TITULO");
            Button resgatar = C.Botao("Resgatar", painel.transform, null, "RECOMPENSA_DIARIA_RESGATAR");
            Button anuncio = C.Botao("Anuncio", c.menu.transform, null, "RECOMPENSA_ANUNCIO");

            GameObject premio = C.Ui("Premio", c.canvas);
            C.Texto("Mensagem", premio.transform, "", "RECOMPENSA_MSG");
            Text valor = C.Texto("Valor", premio.transform);
            Button fecharPremio = C.Botao("Fechar", premio.transform, null, "MENU_VOLTAR");

            GameObject indisponivel = C.Ui("AnuncioIndisponivel", c.canvas);
            C.Texto("Mensagem", indisponivel.transform, "", "RECOMPENSA_ANUNCIO_INDISPONIVEL");
            C.Botao("Fechar", indisponivel.transform, () => indisponivel.SetActive(false), "MENU_VOLTAR");

            GameObject go = C.Obj("DailyRewards");
            DailyRewards daily = go.Add<DailyRewards>();
            foreach (int moedas in PremiosDiarios) daily.rewards.Add(new Reward { unit = "moedas", reward = moedas });

            DailyRewardsInterface ui = go.Add<DailyRewardsInterface>();
            ui.btnClaim = resgatar;
            ui.btnCloseReward = fecharPremio;
            ui.panelReward = premio;
            ui.textReward = valor;

            DailyRewardManager manager = go.Add<DailyRewardManager>();
            manager.rewardAd = new Reward { unit = "moedas", reward = PremioAnuncio };
            manager.buttonAd = anuncio;
            manager.panelAdUnavailable = indisponivel;
        }
    }
}
