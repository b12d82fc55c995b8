// Stands in for UnityEngine.LayerMask: a small working replacement holding the project's layer table.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        /// <summary>
        /// Names come from this fixed table rather than from the project's Tags and Layers
        /// settings, as they would in Unity; unnamed layers stay null.
        /// </summary>
        static readonly string[] s_Names = BuildTable();

        static string[] BuildTable()
        {
            var n = new string[32];
            n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI";
            n[8] = "Chao"; n[9] = "Atiravel"; n[10] = "Jogador"; n[11] = "ItemPartida"; n[12] = "Inimigo"; n[13] = "Magia";
            return n;
        }

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < s_Names.Length; i++) if (s_Names[i] != null && s_Names[i] == layerName) return i;
            return -1;
        }

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : "";

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException(nameof(layerNames));
            int mask = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l != -1) mask |= 1 << l;
            }
            return mask;
        }
    }
}
