/*
 * Supplies the mapper with conversion functions from platform-backend DTOs to local models. Each
 * function is keyed by a (source type, target type) pair. Two DTO types map to ElviDexModel and
 * two map to ElviDexSavedState. Each function casts its object argument to the key's source type,
 * so passing any other type throws InvalidCastException. It then copies the fields into a new
 * model.
 */
using ElviDex.Common.Mapper;
using CyroNor.Models;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.Util;

namespace CyroNor.Mappings;

public class SdMapperConfigurationSingleton : ISdMapperConfiguration
{
  /// <summary>
  /// Defines the mapping from DTO to model.
  /// </summary>
  public Dictionary<Tuple<Type, Type>, Func<object, object>> GetMappers()
  {
    // A new dictionary is built on every call. Tuple keys compare by value, so a lookup with a
    // freshly built tuple of the same two types finds the entry.
    return new Dictionary<Tuple<Type, Type>, Func<object, object>>
    {
      {
        new Tuple<Type, Type>(typeof(ModelPublicDto), typeof(ElviDexModel)), v =>
        {
          // This mapping sets no CreatedAt or UpdatedAt, so both keep their default values on the
          // resulting model.
          var dto = (ModelPublicDto)v;

          return new ElviDexModel
          {
            PlatformBackendModelId = dto.Id,
            Title = dto.Title,
            Description = dto.Description,
            Slug = dto.Slug,
            GeometryBackendModelId = dto.GeometryBackendId,
            Visibility = dto.Visibility.GetEnumMemberValue<VisibilityEnum>()
          };
        }
      },
      {
        new Tuple<Type, Type>(typeof(ModelDto), typeof(ElviDexModel)), v =>
        {
          // Same as the public model mapping, except that it also converts CreatedAt and UpdatedAt
          // through ToDateTime.
          var dto = (ModelDto)v;
          
          return new ElviDexModel
          {
            PlatformBackendModelId = dto.Id,
            Title = dto.Title,
            Description = dto.Description,
            Slug = dto.Slug,
            GeometryBackendModelId = dto.GeometryBackendId,
            CreatedAt = dto.CreatedAt.ToDateTime(),
            UpdatedAt = dto.UpdatedAt.ToDateTime(),
            Visibility = dto.Visibility.GetEnumMemberValue<VisibilityEnum>()
          };
        }
      },
      {
        new Tuple<Type, Type>(typeof(SavedStatePublicDto), typeof(ElviDexSavedState)), v =>
        {
          // GeometryBackendModelId and ModelSlug are read from the nested dto.Model, so a DTO
          // whose Model is null throws NullReferenceException here.
          var dto = (SavedStatePublicDto)v;

          return new ElviDexSavedState
          {
            Id = dto.Id,
            PlatformBackendModelId = dto.ModelId,
            GeometryBackendModelId = dto.Model.GeometryBackendId,
            ModelSlug = dto.Model.Slug,
            Name = dto.Name,
            Description = dto.Description,
            Parameters = dto.Parameters,
            CreatedAt = dto.CreatedAt.ToDateTime(),
            UpdatedAt = dto.UpdatedAt.ToDateTime(),
            Visibility = dto.Visibility.GetEnumMemberValue<VisibilityEnum>()
          };
        }
      },
      {
        new Tuple<Type, Type>(typeof(SavedStateDto), typeof(ElviDexSavedState)), v =>
        {
          // Copies the same fields, in the same way, as the SavedStatePublicDto mapping above.
          var dto = (SavedStateDto)v;

          return new ElviDexSavedState
          {
            Id = dto.Id,
            PlatformBackendModelId = dto.ModelId,
            GeometryBackendModelId = dto.Model.GeometryBackendId,
            ModelSlug = dto.Model.Slug,
            Name = dto.Name,
            Description = dto.Description,
            Parameters = dto.Parameters,
            CreatedAt = dto.CreatedAt.ToDateTime(),
            UpdatedAt = dto.UpdatedAt.ToDateTime(),
            Visibility = dto.Visibility.GetEnumMemberValue<VisibilityEnum>()
          };
        }
      }
    };
  }
}
