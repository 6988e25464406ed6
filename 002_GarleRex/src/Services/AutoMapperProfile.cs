/*
 * Registers AutoMapper maps between view models, domain DTOs and a device location type, plus
 * conversions into and out of ValidatableObject wrappers. Most pairs map one way only. The user,
 * wellness check, IVR, pause and verification-code pairs are registered both ways. The unwrapping
 * maps let view-model members wrapped for validation fill plain DTO members. The converter classes
 * let raw DTO values fill string wrappers.
 */
using System;

using AutoMapper;

using Valbevex.Domain.Models;

using GarleRex.Converters;
using GarleRex.ViewModels;

using Xamarin.Essentials;

namespace GarleRex.Services
{
    public class AutoMapperProfile : Profile
    {
        public AutoMapperProfile()
        {
            CreateMap<CreateEditUserViewModel, UserDto>();
            CreateMap<UserDto, CreateEditUserViewModel>();

            CreateMap<CircleInviteViewModel, CircleInviteDto>();

            CreateMap<ActivitiesDto, ActivitiesViewModel>();

            CreateMap<ActivityViewModel, ActivityTimerDto>();

            // Location here is the Xamarin.Essentials device location type.
            CreateMap<Location, LocationDto>();

            CreateMap<UserGeneralSettingsDto, SettingsGeneralViewModel>();
            CreateMap<UserActivitySettingsDto, SettingsActivityViewModel>();
            CreateMap<UserWellnessCheckSettingsDto, SettingsWellnessCheckViewModel>();
            CreateMap<SettingsWellnessCheckViewModel, UserWellnessCheckSettingsDto>();

            CreateMap<UserIvrSettingsDto, SettingsIvrViewModel>();
            CreateMap<SettingsIvrViewModel, UserIvrSettingsDto>();
            CreateMap<UserWellnessCheckPauseSettingsDto, SettingsWellnessCheckPauseViewModel>();
            CreateMap<SettingsWellnessCheckPauseViewModel, UserWellnessCheckPauseSettingsDto>();

            CreateMap<UserIvrSettingsDto, PhoneNumberVerificationViewModel>();
            CreateMap<UserIvrSettingsDto, PhoneNumberVerificationCodeViewModel>();
            CreateMap<PhoneNumberVerificationCodeViewModel, UserIvrSettingsDto>();

            // Unwrapping reads only the Value property; validation state on the wrapper is not
            // carried over.
            CreateMap<Validations.ValidatableObject<string>, string>().ConvertUsing(vo => vo.Value);
            // int.Parse runs on the wrapped text, so "12" maps to 12, while empty or non-numeric
            // text throws during mapping.
            CreateMap<Validations.ValidatableObject<string>, int>().ConvertUsing(vo => int.Parse(vo.Value));

            CreateMap<Validations.ValidatableObject<int>, int>().ConvertUsing(vo => vo.Value);
            CreateMap<Validations.ValidatableObject<int?>, int?>().ConvertUsing(vo => vo.Value);
            CreateMap<Validations.ValidatableObject<double>, double>().ConvertUsing(vo => vo.Value);
            CreateMap<Validations.ValidatableObject<DateTime>, DateTime>().ConvertUsing(vo => vo.Value);
            CreateMap<Validations.ValidatableObject<float>, float>().ConvertUsing(vo => vo.Value);
            CreateMap<Validations.ValidatableObject<bool>, bool>().ConvertUsing(vo => vo.Value);

            // Only string, int and nullable int are mapped into ValidatableObject<string> here.
            // The work is done by the named converter classes rather than inline lambdas.
            CreateMap<string, Validations.ValidatableObject<string>>().ConvertUsing<StringtoValidatableObjectOfStringConverter>();
            CreateMap<int, Validations.ValidatableObject<string>>().ConvertUsing<IntToValidatableObjectOfStringConverter>();
            CreateMap<int?, Validations.ValidatableObject<string>>().ConvertUsing<NulableIntToValidatableObjectOfStringConverter>();
        }
    }
}
