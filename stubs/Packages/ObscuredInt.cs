// Stand-in for Anti-Cheat Toolkit's ObscuredInt: an int kept masked in memory, with implicit int
// conversions both ways. Written for this project from its callers.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        static readonly int s_n_new_key = new System.Random().Next(1, int.MaxValue);

        int m_n_key;
        int m_n_hidden;

        ObscuredInt(int value)
        {
            m_n_key = s_n_new_key;
            m_n_hidden = value ^ m_n_key;
        }

        /// <summary>
        /// Decoding here only XORs the key back, whereas the toolkit's ObscuredInt also checks a
        /// kept plain copy to report tampering to its detector.
        /// </summary>
        int Value { get { return m_n_hidden ^ m_n_key; } }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.Value; }
        public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(input.Value + 1); }
        public static ObscuredInt operator --(ObscuredInt input) { return new ObscuredInt(input.Value - 1); }

        public bool Equals(ObscuredInt other) { return Value == other.Value; }
        public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt)obj); }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value.ToString(); }
    }
}
