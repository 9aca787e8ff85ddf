/*
 * Data for one platform model, which CreateGoo wraps for passing through Grasshopper wires.
 * ToString joins Title, Slug and Visibility; for example, "Chair", "chair" and "public" give "SD
 * Model Chair (chair), public".
 */
using System;
using ElviDexModelGoo = CyroNor.Goo.ElviDexModelGoo;

namespace CyroNor.Models
{

    /// <summary>
    /// It is used internally in ElviDex plugins.
    /// </summary>
    public sealed class ElviDexModel
    {
        public string PlatformBackendModelId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Slug { get; set; }
        public string GeometryBackendModelId { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public override string ToString()
        {
            return $"SD Model {Title} ({Slug}), {Visibility}";
        }
        public string Visibility { get; set; }
        public ElviDexModelGoo CreateGoo()
        {
            return new ElviDexModelGoo(this);
        }
    }
}
