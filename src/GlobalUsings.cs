// BigInteger is used without its namespace; an alias, since `using System.Numerics;` would clash with
// UnityEngine.Vector3 and friends.
global using BigInteger = System.Numerics.BigInteger;
