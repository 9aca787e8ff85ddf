/*
 * Combines the base builder contract with disposal and an AppendEmptySdgtf flag.
 */
using System;
using ElviDex.Public.Geometry;

namespace ElviDex.Public.Rhino.Assets
{
    public interface IRhSdgtfGltfGeometryAssetBuilder : IRhGeometryAssetBuilderBase, IBoundingBoxable, IDisposable
    {
        bool AppendEmptySdgtf { get; }
    }
}
