using System;
using Grasshopper.Kernel.Types;
using ReadingReader = GH_IO.Serialization.GH_IReader;
using WritingWriter = GH_IO.Serialization.GH_IWriter;
using ElviDexModelModel = CyroNor.Models.ElviDexModel;
using ElviDex.Common.Mapper;

namespace CyroNor.Goo
{
    /// <summary>
    /// Container to store an retrieve <see cref="ElviDexModelModel"/> through Grasshopper wires
    /// </summary>
    public class ElviDexModelGoo : GH_Goo<ElviDexModelModel>
    {
        public ElviDexModelGoo(ElviDexModelModel value)
        {
            m_value = value;
        }

        public ElviDexModelGoo()
        {
        }

        #region properties

        /// <summary>
        /// Current value is valid if not null.
        /// </summary>
        public override bool IsValid => m_value != null;

        /// <summary>
        /// States failure reason if not valid.
        /// </summary>
        public override string IsValidWhyNot =>
            !IsValid ? "Value is not set." : String.Empty;

        /// <summary>
        /// Will be exposed in Grasshopper.
        /// </summary>
        public override string TypeName => "ElviDexModel";
        public override string TypeDescription => "The Grasshopper representation of a ElviDex model exposed by ElviDex platform.";

        #endregion

        #region methods

        /// <summary>
        /// Casts from type T to the current wrapper instance.
        /// </summary>
        public override bool CastFrom(object source)
        {
            if (source.GetType() == typeof(ElviDexModelModel))
            {
                m_value = source as ElviDexModelModel;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Cast from the current wrapper instance to type T.
        /// </summary>
        public bool CastTo<T>(out T target)
        {
            target = default(T);
            return false;
        }

        public bool CastTo(out ElviDexModelModel target)
        {
            target = m_value;
            return target != null;
        }

        public override IGH_Goo Duplicate()
        {
            return new ElviDexModelGoo(CyroNorContainer.Container.Resolve<ISdMapper>().Map<ElviDexModelModel>(m_value));
        }

        public override IGH_GooProxy EmitProxy()
        {
            return null;
        }

        /// <summary>
        /// Takes information stored in the archive and uses it to populate the relevant properties.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public override bool Read(ReadingReader reader)
        {
            return true;
        }

        public override object ScriptVariable()
        {
            return m_value;
        }

        /// <summary>
        /// Current Value will be xml serialized.
        /// </summary>
        /// <param name="writer"></param>
        /// <returns></returns>
        public override bool Write(WritingWriter writer)
        {
            return true;
        }

        public override string ToString()
        {
            return m_value?.ToString() ?? "No value.";
        }
        #endregion
    }
}
