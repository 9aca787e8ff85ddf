using System;
using Grasshopper.Kernel.Types;
using ReadingReader = GH_IO.Serialization.GH_IReader;
using WritingWriter = GH_IO.Serialization.GH_IWriter;
using ElviDexSavedStateModel = CyroNor.Models.ElviDexSavedState;
using ElviDex.Common.Mapper;

namespace CyroNor.Goo
{
    /// <summary>
    /// Container to store an retrieve <see cref="ElviDexSavedStateModel"/> through Grasshopper wires
    /// </summary>
    public class ElviDexSavedStateGoo : GH_Goo<ElviDexSavedStateModel>
    {
        public ElviDexSavedStateGoo(ElviDexSavedStateModel value)
        {
            m_value = value;
        }

        public ElviDexSavedStateGoo()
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
        public override string TypeName => "ElviDexSavedState";
        public override string TypeDescription => "The Grasshopper representation of a ElviDex saved state exposed by ElviDex platform.";

        #endregion

        #region methods

        /// <summary>
        /// Casts from type T to the current wrapper instance.
        /// </summary>
        public override bool CastFrom(object source)
        {
            if (source.GetType() == typeof(ElviDexSavedStateModel))
            {
                m_value = source as ElviDexSavedStateModel;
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
            if (typeof(T) == typeof(ElviDexSavedStateModel))
            {
                target = (T)(object)m_value;
                return true;
            }
            return false;
        }

        public bool CastTo(out ElviDexSavedStateModel target)
        {
            target = m_value;
            return target != null;
        }

        public override IGH_Goo Duplicate()
        {
            return new ElviDexSavedStateGoo(CyroNorContainer.Container.Resolve<ISdMapper>().Map<ElviDexSavedStateModel>(m_value));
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
