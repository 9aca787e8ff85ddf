/*
 * Matches a target parameter against a pass-through component's templates, hidden ones included.
 * CheckPassThroughCompatibility only tests whether any template could connect.
 * ResolvePassThroughParam returns the first compatible visible parameter in template order, or, if
 * it meets a compatible hidden template first, registers it in sorted position and returns it.
 * Both return false or null for any component that is not a PassThroughComponent.
 */
using Grasshopper.Kernel;

namespace DalraDor.Components
{
    public static class PassThroughComponentHelpers
    {
        /// <summary>
        /// Validates if any of the passthrough component's template parameters is compatible with a target parameter.
        /// </summary>
        public static bool CheckPassThroughCompatibility(IGH_Component comp, IGH_Param param)
        {
            if (comp is PassThroughComponent passcomp)
            {
                int totalTemplateCount = passcomp.TotalParamCount;
                
                for (int i = 0; i < totalTemplateCount; i++)
                {
                    // Instantiates every template on each call; the first compatible one ends the
                    // search.
                    var templateParam = passcomp.CreateTemplateParameter(i);
                    if (templateParam != null && SdForGhIocContainer.GhParamCompatibilityChecker.AreParamsCompatible(templateParam, param))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static IGH_Param ResolvePassThroughParam(IGH_Component component, IGH_Param param, GH_ParameterSide side)
        {
            if (component is PassThroughComponent passcomp)
            {
                int totalTemplateCount = passcomp.TotalParamCount;
                var paramList = side == GH_ParameterSide.Input ? passcomp.Params.Input : passcomp.Params.Output;

                int insertIndex = 0;
                // Templates are walked in order, and the first compatible one wins whether it is
                // visible or hidden.
                for (int i = 0; i < totalTemplateCount; i++)
                {
                    IGH_Param existing = null;
                    for (int j = 0; j < paramList.Count; j++)
                    {
                        if (passcomp.GetTemplateIndex(paramList[j]) == i)
                        {
                            existing = paramList[j];
                            insertIndex = j + 1; // Update cursor to allow next missing template entries to insert next to it chronologically
                            break;
                        }
                    }

                    if (existing != null)
                    {
                        if (SdForGhIocContainer.GhParamCompatibilityChecker.AreParamsCompatible(existing, param))
                        {
                            return existing;
                        }
                    }
                    else
                    {
                        var tp = passcomp.CreateTemplateParameter(i);
                        if (tp != null && SdForGhIocContainer.GhParamCompatibilityChecker.AreParamsCompatible(tp, param))
                        {
                            // Inject it at the chronological insertion index
                            if (side == GH_ParameterSide.Input)
                            {
                                // Inserting after the last visible template found keeps the list
                                // sorted by template index. The parameter list is then notified of
                                // the change, as the menu handlers do.
                                passcomp.Params.RegisterInputParam(tp, insertIndex);
                            }
                            else
                            {
                                passcomp.Params.RegisterOutputParam(tp, insertIndex);
                            }

                            passcomp.Params.OnParametersChanged();
                            return tp;
                        }
                    }
                }
            }

            return null;
        }
    }
}
