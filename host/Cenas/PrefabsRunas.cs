// The runes' assets as Resources holds them: one prefab per rune under Runas/<Referencia>, carrying
// the script that applies its effect when RunaManager instantiates it in a match, and a blank icon
// under Sprites/Runas/<Referencia> for the shop, the inventory, the loadout and the HUD.
using UnityEngine;

namespace Host
{
    public static partial class Prefabs
    {
        // The Referencia of each rune in Resources/Runas/Runas.json.
        public static readonly string[] Runas =
        {
            "RunaVida", "RunaVelocidade", "RunaDash", "RunaIma", "RunaRessurreicao",
            "RunaPontos", "RunaPromocao", "RunaArma", "RunaMunicaoInfinita",
        };

        static void PrefabsRunas()
        {
            foreach (string referencia in Runas)
            {
                Resources.Register("Sprites/Runas/" + referencia, C.Sprite(referencia));
                GameObject go = Engine.Prefab(referencia);
                switch (referencia)
                {
                    case "RunaVida": go.Add<RunaVida>().acrescimoVida = 10; break;
                    case "RunaVelocidade": go.Add<RunaVelocidade>().acrescimoVelocidade = 1; break;
                    case "RunaDash": go.Add<RunaDash>(); break;
                    case "RunaIma": go.Add<RunaIma>(); break;
                    case "RunaRessurreicao": go.Add<RunaRessurreicao>(); break;
                    case "RunaPontos": go.Add<RunaPontos>().fator = 2; break;
                    case "RunaPromocao": go.Add<RunaPromocao>().reajuste = 0.5f; break;
                    case "RunaArma": go.Add<RunaArma>().arma = Carregar("Pistola"); break;
                    case "RunaMunicaoInfinita": go.Add<RunaMunicaoInfinita>(); break;
                }
                Resources.Register("Runas/" + referencia, go);
            }
        }
    }
}
