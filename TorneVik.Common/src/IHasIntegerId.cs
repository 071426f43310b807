/*
 * Marked obsolete, so each use draws a compiler warning; exposes a read-only integer Id.
 */
using System;

namespace TorneVik.Common
{
    [Obsolete("Don't use this its going away")]
    public interface IHasIntegerId
    {
        int Id { get; }
    }
}
