/*
 * Serializable data for one saved state of a model. ModelSlug and Id together form its platform
 * preview link, and Parameters holds string pairs. CreateGoo wraps the instance for Grasshopper
 * wires. ToString gives, for example, "SD Saved State Base, public" for Name "Base" and Visibility
 * "public".
 */
using System;
using System.Collections.Generic;
using ElviDexSavedStateGoo = CyroNor.Goo.ElviDexSavedStateGoo;

namespace CyroNor.Models
{
    /// <summary>
    /// It is used internally in ElviDex plugins.
    /// </summary>
    [Serializable]
    public sealed class ElviDexSavedState
    {
        public string Id { get; set; }

        public string PlatformBackendModelId { get; set; }
        public string GeometryBackendModelId { get; set; }
        public string ModelSlug { get; set; }

        public string Name { get; set; }
        public string Description { get; set; }

        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public override string ToString()
        {
            return $"SD Saved State {Name}, {Visibility}";
        }
        public string Visibility { get; set; }

        public IDictionary<string, string> Parameters { get; set; }

        public ElviDexSavedStateGoo CreateGoo()
        {
            return new ElviDexSavedStateGoo(this);
        }
    }
}
