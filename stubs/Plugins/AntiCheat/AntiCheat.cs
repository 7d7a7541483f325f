// Stand-in of CodeStage Anti-Cheat Toolkit (not the library): obscured values are held plainly (no key is applied) and the detectors report nothing unless a test's own call says so.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>A float kept as it is; converts both ways with float.</summary>
    [Serializable]
    public struct ObscuredFloat
    {
        readonly float _value;

        ObscuredFloat(float value) { _value = value; }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value._value; }

        public static void SetNewCryptoKey(int newKey) { }

        /// <summary>The float's bits as an int, so that an int cast of the stored value keeps it.</summary>
        public static int Encrypt(float value) { return BitConverter.SingleToInt32Bits(value); }

        public static float Decrypt(int value) { return BitConverter.Int32BitsToSingle(value); }

        public override string ToString() { return _value.ToString(); }
    }

    public struct ObscuredInt
    {
        public static void SetNewCryptoKey(int newKey) { }
        public static int Encrypt(int value) { return value; }
        public static int Decrypt(int value) { return value; }
    }

    public struct ObscuredString
    {
        public static void SetNewCryptoKey(string newKey) { }

        /// <summary>Returns the bytes as they are: nothing is decoded here.</summary>
        public static byte[] EncryptDecrypt(byte[] value, string key) { return value; }
    }
}

namespace CodeStage.AntiCheat.Detectors
{
    /// <summary>Nothing is detected here: the callback is called only when a test's own call reports a speed hack (Detect).</summary>
    public static class SpeedHackDetector
    {
        static Action s_callback;

        public static void StartDetection(Action callback) { s_callback = callback; }

        /// <summary>A test's own call: the detector reports a speed hack to the callback of the last StartDetection.</summary>
        public static void Detect() { if (s_callback != null) s_callback(); }
    }

    /// <summary>Nothing is detected here, so the callback is never called.</summary>
    public static class ObscuredCheatingDetector
    {
        public static void StartDetection(Action callback) { }
    }
}
