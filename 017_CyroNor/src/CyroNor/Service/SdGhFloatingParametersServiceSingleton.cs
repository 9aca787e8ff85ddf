/*
 * Builds Grasshopper canvas objects that carry a saved state's or platform model's data: floating
 * parameters collected in a named cyan group, plus buttons and drop-down value lists wired into a
 * component input. The input-group methods fetch parameter DTOs from the saved-state service and
 * pass each one through CreateOrUpdateParameterComponent, which first turns any sdTF chunk into a
 * data tree. They then restack the resulting parameters vertically so their right edges line up on
 * a pivot. The output-group method does the same for output chunks but keeps the positions from
 * CalculateFloatingParamCenter. When a group with the requested nick name already exists in the
 * active document, parameters inside it are found and refilled instead of being recreated. Almost
 * every path reads Instances.ActiveCanvas at call time.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using CyroNor.Dto;
using CyroNor.Models;
using CyroNor.Service.Interfaces;
using ElviDex.Public.Grasshopper.SdDtf.Util;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.GeometryBackend.DTO;
using System.Drawing;

namespace CyroNor.Service
{
  /// <summary>
  /// Holds no state beyond the two injected services, so every call works on whatever document the
  /// active canvas shows at that moment.
  /// </summary>
  public class SdGhFloatingParametersServiceSingleton : ISdGhFloatingParametersService
  {
    private readonly ISdGhExternalServicesFacade facade;
    private readonly ISdGhSavedStateService savedStateService;

    public SdGhFloatingParametersServiceSingleton(ISdGhSavedStateService savedStateService, ISdGhExternalServicesFacade facade)
    {
      this.savedStateService = savedStateService;
      this.facade = facade;
    }

    /// <summary>
    /// Attributes are created before CalculateCenter and the pivot are used, because both need
    /// them. AddSource followed by CollectData makes the input hold the button's value immediately.
    /// An out-of-range inputIndex throws from the Input list.
    /// </summary>
    public GH_ButtonObject CreateButton(GH_Component component, int inputIndex, string buttonName)
    {
      GH_ButtonObject button = new GH_ButtonObject();
      button.CreateAttributes();
      PointF pivot = component.CalculateCenter(button, inputIndex);
      button.Name = buttonName;
      button.Attributes.Pivot = pivot;
      button.Attributes.ExpireLayout();
      button.Attributes.PerformLayout();
      component.OnPingDocument().AddObject(button, false, int.MaxValue);
      component.Params.Input[inputIndex].AddSource(button);
      component.Params.Input[inputIndex].CollectData();
      return button;
    }

    /// <summary>
    /// If a group with this nick name exists, group is null and existingGroup is used in update
    /// mode. In that case the final check reports Success false and ResultData null, even when
    /// every parameter was refilled.
    /// </summary>
    public async Task<Result<GH_Group?>> CreateFloatingParameterInputGroup(ElviDexSavedState savedState, string groupName)
    {
      Result<GH_Group?> result = new() { Success = true };
      List<IGH_Param> components = new List<IGH_Param>();

      GH_Group? existingGroup;
      var group = CreateGroupIfNotAlreadyCreated(groupName, out existingGroup);

      var paramDtos = await savedStateService.GetParametersForInputAsync(savedState);
      var numberOfParameters = paramDtos.Count();
      var i = 0;
      foreach (var paramDto in paramDtos)
      {
        var createFloatingParamComponentResult = await CreateOrUpdateParameterComponent(
          paramDto.ParameterDefinition,
          paramDto.ChunkWrapper?.Chunk,
          paramDto.Value,
          group ?? existingGroup,
          existingGroup != null,
          i,
          numberOfParameters);

        // i advances only on success, so a failed parameter leaves no empty slot in
        // CalculateFloatingParamCenter, while numberOfParameters still counts every DTO.
        if (createFloatingParamComponentResult.Success)
        {
          i++;
          // In update mode a parameter missing from the group yields Success with null data, which
          // is why null is filtered here.
          if (createFloatingParamComponentResult.ResultData != null)
            components.Add(createFloatingParamComponentResult.ResultData);
        }
        else
        {
          result.Messages.AddRange(createFloatingParamComponentResult.Messages);
        }
      }

      // Stack centred on the viewport midpoint: heights 20 and 30 with 5 spacing span 55, so a
      // midpoint Y of 100 starts the stack at 72.5. Each pivot keeps its offset from the bounds
      // corner, so the bounds' right edge lands on the midpoint X and the top edge lands on
      // stackedY. Reused parameters are moved as well.
      var height = components.Sum(p => p.Attributes.Bounds.Height);
      var space = 5f;
      var pivot = Instances.ActiveCanvas.Viewport.MidPoint;
      var stackedY = pivot.Y - (height + space * (components.Count - 1)) / 2f;
      for (int index = 0; index < components.Count; index++)
      {
        var param = components.ElementAt(index);
        var attributes = param.Attributes;
        param.Attributes.Pivot = new PointF(
          pivot.X - (attributes.Bounds.Width) + (attributes.Pivot.X - attributes.Bounds.X),
          stackedY + (attributes.Pivot.Y - attributes.Bounds.Y));
        stackedY += param.Attributes.Bounds.Height + space;
        param.Attributes.ExpireLayout();
        param.Attributes.PerformLayout();
      }

      // Only a newly made group that received at least one object is added to the document; a
      // reused group is already there.
      if (group != null && group.ObjectIDs.Count > 0)
        Instances.ActiveCanvas?.Document.AddObject(group, false, int.MaxValue);
      else
        result.Success = false;

      result.ResultData = group;
      return result;
    }

    /// <summary>
    /// Always builds a new group, anchored at rightMiddlePivot rather than the viewport. Only
    /// entries of paramsToUse whose Id matches a fetched DTO become parameters; unmatched ones are
    /// skipped without a message. Results are keyed by Id, so a repeated Id overwrites the earlier
    /// entry.
    /// </summary>
    public async Task<Result<Dictionary<string, IGH_Param>>> CreateFloatingParameterInputGroup(
      string platformModelId,
      string groupName,
      PointF rightMiddlePivot,
      List<GeometryBackendParameterDto> paramsToUse)
    {
      var result = new Result<Dictionary<string, IGH_Param>>
      {
        Success = true,
        ResultData = new()
      };

      var group = CreateGroup(groupName);

      var paramDtos = await savedStateService.GetParametersForInputAsync(
        platformModelId,
        new Dictionary<string, string>());
      var numberOfParameters = paramsToUse.Count;
      var i = 0;
      foreach (var paramToUse in paramsToUse)
      {
        var paramDto = paramDtos.Where(dto => dto.ParameterDefinition.Id == paramToUse.Id).FirstOrDefault();
        if (paramDto != null)
        {
          var createFloatingParamComponentResult = await CreateOrUpdateParameterComponent(
            paramDto.ParameterDefinition,
            paramDto.ChunkWrapper?.Chunk,
            paramDto.Value,
            group,
            false,
            i,
            numberOfParameters,
            rightMiddlePivot);

          if (createFloatingParamComponentResult.Success)
          {
            // With updateExisting false, a successful result always carries the created parameter,
            // since a null parameter returns a failure.
            result.ResultData[paramToUse.Id] = createFloatingParamComponentResult.ResultData!;
            i++;
          }
          else
          {
            result.Messages.AddRange(createFloatingParamComponentResult.Messages);
          }
        }
      }

      var height = result.ResultData.Values.Sum(p => p.Attributes.Bounds.Height);
      var space = 5f;
      // Same stacking as the first overload, with rightMiddlePivot as the centre and the
      // right-edge line.
      var stackedY = rightMiddlePivot.Y - (height + space * (result.ResultData.Count - 1)) / 2f;
      for (int index = 0; index < result.ResultData.Count; index++)
      {
        var param = result.ResultData.ElementAt(index).Value;
        var attributes = param.Attributes;
        param.Attributes.Pivot = new PointF(
          rightMiddlePivot.X - (attributes.Bounds.Width) + (attributes.Pivot.X - attributes.Bounds.X),
          stackedY + (attributes.Pivot.Y - attributes.Bounds.Y));
        stackedY += param.Attributes.Bounds.Height + space;
        param.Attributes.ExpireLayout();
        param.Attributes.PerformLayout();
      }

      // CreateGroup never returns null, so Success turns false only when no parameter was added.
      if (group != null && group.ObjectIDs.Count > 0)
        Instances.ActiveCanvas?.Document.AddObject(group, false, int.MaxValue);
      else
        result.Success = false;

      return result;
    }

    /// <summary>
    /// The chunk DTOs are fetched before the group lookup. Unlike the input variant, parameters are
    /// not restacked, and Success stays true even when the group is reused or empty. ChunkWrapper
    /// is dereferenced without a null check.
    /// </summary>
    public async Task<Result<GH_Group?>> CreateFloatingParameterOutputGroup(ElviDexSavedState savedState, string groupName)
    {
      var result = new Result<GH_Group?>
      {
        Success = true
      };

      var chunkDtos = await savedStateService.GetOutputChunksAsync(savedState);
      var group = CreateGroupIfNotAlreadyCreated(groupName, out var existingGroup);
      var numberOfParameters = chunkDtos.Count();
      var i = 0;
      foreach (var chunkDto in chunkDtos)
      {
        var createOrUpdateOutputParameterResult = CreateOrUpdateOutputChunkParameter(
          chunkDto.ChunkDto,
          chunkDto.ChunkWrapper.Chunk,
          group ?? existingGroup,
          existingGroup != null,
          i,
          numberOfParameters);

        if (createOrUpdateOutputParameterResult.Success)
        {
          i++;
        }
        else
        {
          result.Messages.AddRange(createOrUpdateOutputParameterResult.Messages);
        }
      }

      if (group != null && group.ObjectIDs.Count > 0)
        Instances.ActiveCanvas?.Document.AddObject(group, false, int.MaxValue);

      result.ResultData = group;
      return result;
    }

    /// <summary>
    /// Matches the first group in the active document whose NickName equals groupName; with no
    /// active canvas the null-forgiving dereference throws. The returned new group is not yet in
    /// the document.
    /// </summary>
    public GH_Group? CreateGroupIfNotAlreadyCreated(string groupName, out GH_Group? existingGroup)
    {
      var ghDocument = Instances.ActiveCanvas?.Document;
      existingGroup = ghDocument!.Objects.FirstOrDefault(o => o is GH_Group && o.NickName == groupName) as GH_Group;
      if (existingGroup == null)
        return CreateGroup(groupName);

      return null;
    }

    public GH_ValueList CreateValueList(
      GH_Component component,
      int inputIndex,
      IEnumerable<GH_ValueListItem> valueListOptions)
    {
      // Throws when the input already has any source; the options themselves are not checked, so
      // an empty list is accepted.
      if (component.Params.Input[inputIndex].SourceCount != 0)
        throw new ArgumentException("valueListOptions must have items");

      var valueList = new GH_ValueList();

      valueList.CreateAttributes();
      // Filling the list also adds it to the component's document before the pivot is computed and
      // the list is wired as a source.
      PopulateValueListContent(component, valueList, valueListOptions);
      PointF pivot = component.CalculateCenter(valueList, inputIndex);
      valueList.Attributes.Pivot = pivot;
      valueList.Attributes.ExpireLayout();
      valueList.Attributes.PerformLayout();
      component.Params.Input[inputIndex].AddSource(valueList);
      component.Params.Input[inputIndex].CollectData();

      return valueList;
    }

    /// <summary>
    /// The description set here is what CreateOrUpdateOutputChunkParameter later uses to find this
    /// parameter again in update mode. When the facade returns null, nothing is added to the
    /// document.
    /// </summary>
    private IGH_Param? CreateFloatingParameterComponent(
      GeometryBackendOutputChunkDto chunkDto,
      string description,
      PointF pivot)
    {
      // if this is null, we are not inside Grasshopper
      var ghDocument = Instances.ActiveCanvas?.Document;

      var param = facade.SdGhParamUtilsExt.CreateGhParameter(chunkDto);
      if (param == null)
        return null;

      param.Description = description;
      if (param.Attributes == null)
        param.CreateAttributes();
      param.Attributes.Pivot = pivot;
      param.Attributes.ExpireLayout();
      param.Attributes.PerformLayout();

      ghDocument!.AddObject(param, false, int.MaxValue);
      return param;
    }

    private IGH_Param? CreateFloatingParameterComponent(
      GeometryBackendParameterDto parameter,
      string description,
      PointF pivot)
    {
      // if this is null, we are not inside Grasshopper
      var ghDocument = Instances.ActiveCanvas?.Document;

      // Parameter counterpart of the chunk version; reused parameters are later located by Name,
      // not by this description.
      var param = facade.SdGhParamUtilsExt.CreateGhParameter(parameter, true);
      if (param == null)
        return null;

      param.Description = description;
      if (param.Attributes == null)
        param.CreateAttributes();
      param.Attributes.Pivot = pivot;
      param.Attributes.ExpireLayout();
      param.Attributes.PerformLayout();

      ghDocument!.AddObject(param, false, int.MaxValue);
      return param;
    }

    /// <summary>
    /// Spreads items 30 units apart around center. With three items, index 0 gets y = 30 - 2*30 =
    /// -30, index 1 gets 0 and index 2 gets +30. A single item sits at center; x never shifts.
    /// </summary>
    private PointF CalculateFloatingParamCenter(PointF center, int index, int totalNumber)
    {
      const float floatingParamOffsetY = 30f;
      var reverseIndex = totalNumber - 1 - index;
      var y = (totalNumber - 1) * floatingParamOffsetY / 2 - reverseIndex * floatingParamOffsetY;
      var x = 0f;
      return new PointF(center.X - x, center.Y + y);
    }

    /// <summary>
    /// Never returns null despite the nullable type, and it does not add the group to any document.
    /// </summary>
    private GH_Group? CreateGroup(string groupName)
    {
      // Create a new group.
      GH_Group myGroup = new GH_Group();

      // Set the group name.
      myGroup.NickName = groupName;

      // Set the group color.
      myGroup.Colour = System.Drawing.Color.Cyan;

      return myGroup;
    }

    private Result<IGH_Param?> CreateOrUpdateOutputChunkParameter(
      GeometryBackendOutputChunkDto chunkDto,
      ElviDex.Public.SdDtf.ISdDtfChunk chunk,
      GH_Group? group,
      bool updateExisting,
      int index,
      int numberOfParameters,
      PointF? pivot = null)
    {
      Result<IGH_Param?> result = new()
      {
        Success = true
      };

      var id = chunkDto.Id;
      var name = chunkDto.Name;
      // A DTO and chunk mismatch throws instead of returning a failed result, so it aborts the
      // whole calling loop.
      if (id != chunk.Name)
        throw new ArgumentException($"Chunk id of DTO \"{id}\" does not match chunk id of asset \"{chunk.Name}\"");

      var typeHint = chunk.TypeHint?.Name;
      if (typeHint == null)
      {
        result.AddMessage(GH_RuntimeMessageLevel.Warning, $"The sdTF asset does not contain a typehint for chunk id \"{id}\", name \"{name}\".");
        result.Success = false;
        return result;
      }

      // The description doubles as the lookup key in update mode, so changing its format breaks
      // matching of groups created earlier.
      var description = id != name
        ? $"Chunk id: {id}, chunk name: {name}, typehint: {typeHint}"
        : $"Chunk id and name: {id}, typehint: {typeHint}";

      IGH_Param floatingParam;
      if (!updateExisting)
      {
        var centerPivot = pivot ?? Instances.ActiveCanvas.Viewport.MidPoint;
        floatingParam = CreateFloatingParameterComponent(
          chunkDto,
          description,
          CalculateFloatingParamCenter(centerPivot, index, numberOfParameters))!;
        if (floatingParam == null)
        {
          // Substring(1) drops the leading "C" so that "c" plus the rest reads as a lowercase
          // continuation of the sentence.
          result.AddMessage(GH_RuntimeMessageLevel.Warning, "Failed to create floating parameter for c" + description.Substring(1));
          result.Success = false;
          return result;
        }

        group!.AddObject(floatingParam.InstanceGuid);
      }
      else
        floatingParam = group!.Objects().FirstOrDefault(o => o.Description == description && o is IGH_Param) as IGH_Param;

      // In update mode a parameter missing from the group is skipped silently with Success still
      // true; ResultData is never set, so it is always null.
      if (floatingParam != null)
      {
        IGhSdDtfChunkData? sdDtfAsset = null;
        try
        {
          // A conversion failure here happens after the parameter was already added to the
          // document and group, and it stays there.
          sdDtfAsset = facade.GhStructureToSdtfAssetConverter.ExtractChunkData(chunk);
        }
        catch (Exception ex)
        {
          result.AddMessage(GH_RuntimeMessageLevel.Warning, "Data conversion failed for c" + description.Substring(1) + ": " + ex.Message);
          result.Success = false;
          return result;
        }

        // Failing to set the data is only a Remark and does not clear Success.
        if (!facade.GhCasting.PopulateParamPersistent(floatingParam, sdDtfAsset.GH_Structure, true))
        {
          result.AddMessage(GH_RuntimeMessageLevel.Remark, "Could not set persistent data for c" + description.Substring(1));
        }
      }

      return result;
    }

    /// <summary>
    /// Converts the optional chunk into a data tree before delegating. A conversion failure returns
    /// before any canvas object is created. A null chunk passes a null structure along.
    /// </summary>
    private async Task<Result<IGH_Param?>> CreateOrUpdateParameterComponent(
      GeometryBackendParameterDto parameter,
      ElviDex.Public.SdDtf.ISdDtfChunk? chunk,
      string? value,
      GH_Group? group,
      bool updateExisting,
      int index,
      int numberOfParameters,
      PointF? pivot = null)
    {
      GH_Structure<IGH_Goo>? structure = null;
      if (chunk != null)
      {
        try
        {
          structure = facade.GhStructureToSdtfAssetConverter.ExtractChunkData(chunk).GH_Structure;
        }
        catch (Exception ex)
        {
          Result<IGH_Param?> result = new() { Success = false };
          result.AddMessage(GH_RuntimeMessageLevel.Warning,
            $"Data conversion failed for parameter name \"{parameter.Name}\", type: \"{parameter.Type}\", id: \"{parameter.Id}\": {ex.Message}");
          return result;
        }
      }

      return await CreateOrUpdateParameterComponent(parameter, value, structure, group, updateExisting, index, numberOfParameters, pivot);
    }

    /// <summary>
    /// Sdtf-backed types are filled from the structure. Other types go through SdGhInputUtil using
    /// the string value and no geometry backend context. A null structure for an sdtf type leaves
    /// the parameter empty but counts as success.
    /// </summary>
    private async Task<Result<IGH_Param?>> CreateOrUpdateParameterComponent(
      GeometryBackendParameterDto parameter,
      string? value,
      GH_Structure<IGH_Goo>? structure,
      GH_Group? group,
      bool updateExisting,
      int index,
      int numberOfParameters,
      PointF? pivot = null)
    {
      Result<IGH_Param?> result = new() { Success = true };

      string description = $"Name: {parameter.Name}, type: {parameter.Type}), id: {parameter.Id}";

      IGH_Param floatingParam;
      if (!updateExisting)
      {
        var centerPivot = pivot ?? Instances.ActiveCanvas.Viewport.MidPoint;
        floatingParam = CreateFloatingParameterComponent(
          parameter,
          description,
          CalculateFloatingParamCenter(centerPivot, index, numberOfParameters))!;
        if (floatingParam == null)
        {
          result.AddMessage(GH_RuntimeMessageLevel.Warning, "Failed to create floating parameter for n" + description.Substring(1));
          result.Success = false;
          return result;
        }

        group!.AddObject(floatingParam.InstanceGuid);
      }
      else
        floatingParam = group!.Objects().FirstOrDefault(o => o.Name == parameter.Name && o is IGH_Param) as IGH_Param;

      if (floatingParam != null)
      {
        bool success = true;
        if (facade.GeometryBackendUtil.ParameterTypeRequiresSdtf(parameter.Type))
        {
          if (structure != null)
            success = facade.GhCasting.PopulateParamPersistent(
              floatingParam,
              structure,
              true);
        }
        else
        {
          // For non-sdtf parameters, we can use the SdGhInputUtil to set the value
          success = (await facade.SdGhInputUtil.SetParameterValue(
            floatingParam,
            facade.SdGhInputUtil.CreateParamDto(
              floatingParam.InstanceGuid,
              floatingParam.Name,
              value),
            (IGeometryBackendContext?)null)).ValueSet;
        }

        // As with outputs, a failed value assignment is reported as a Remark only.
        if (!success)
        {
          result.AddMessage(GH_RuntimeMessageLevel.Remark,
            "Could not set persistent data for n" + description.Substring(1));
        }
      }

      result.ResultData = floatingParam;
      return result;
    }

    /// <summary>
    /// Replaces any existing items, switches the list to drop-down mode and adds it to the
    /// component's document, then lays it out. The same instance is returned.
    /// </summary>
    private GH_ValueList PopulateValueListContent(
      GH_Component component,
      GH_ValueList valueList,
      IEnumerable<GH_ValueListItem> valueListOptions)
    {
      valueList.ListMode = GH_ValueListMode.DropDown;
      valueList.ListItems.Clear();
      valueList.ListItems.AddRange(valueListOptions);
      component.OnPingDocument().AddObject(valueList, false, int.MaxValue);
      valueList.Attributes.ExpireLayout();
      valueList.Attributes.PerformLayout();

      return valueList;
    }
  }
}
