/*
 * Each letter's value is its ASCII code, so a cast converts directly: (char)Letter.A is 'A' (65)
 * and (Letter)'Z' is Letter.Z (90). None is 32, so (char)Letter.None is a space. Values 65 to 90
 * run without gaps, so Letter.A + 25 gives Letter.Z.
 */
using ProtoBuf;

namespace MeldeVex.Common.Enums
{
    [ProtoContract]
    public enum Letter
    {
        [ProtoEnum]
        None = 32,
        [ProtoEnum]
        A = 65,
        [ProtoEnum]
        B = 66,
        [ProtoEnum]
        C = 67,
        [ProtoEnum]
        D = 68,
        [ProtoEnum]
        E = 69,
        [ProtoEnum]
        F = 70,
        [ProtoEnum]
        G = 71,
        [ProtoEnum]
        H = 72,
        [ProtoEnum]
        I = 73,
        [ProtoEnum]
        J = 74,
        [ProtoEnum]
        K = 75,
        [ProtoEnum]
        L = 76,
        [ProtoEnum]
        M = 77,
        [ProtoEnum]
        N = 78,
        [ProtoEnum]
        O = 79,
        [ProtoEnum]
        P = 80,
        [ProtoEnum]
        Q = 81,
        [ProtoEnum]
        R = 82,
        [ProtoEnum]
        S = 83,
        [ProtoEnum]
        T = 84,
        [ProtoEnum]
        U = 85,
        [ProtoEnum]
        V = 86,
        [ProtoEnum]
        W = 87,
        [ProtoEnum]
        X = 88,
        [ProtoEnum]
        Y = 89,
        [ProtoEnum]
        Z = 90,
    }
}
