using Valbevex.Domain;
using Valbevex.Domain.Models;
using Valbevex.Domain.Parameters;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace GarleRex.Services
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public interface IValbevexApiClient
    {
        /// <summary>
        /// Gets all activities for the user.
        /// The user must also match that of the user authenticated in the security header.
        /// If an activity is running it will be at the top of the list of activities
        /// </summary>
        /// <param name="oid" example="ad1c71e4-e165-412e-9975-c418b68d8dd5">
        /// The user Object Id. 
        /// This needs to match the id that is in the claim of the authentication token
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully retrieved
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ActivitiesDto> GetActivitiesAsync(System.Guid oid, string culture);

        /// <summary>
        /// Gets all activities for the user.
        /// The user must also match that of the user authenticated in the security header.
        /// If an activity is running it will be at the top of the list of activities
        /// </summary>
        /// <param name="oid" example="ad1c71e4-e165-412e-9975-c418b68d8dd5">
        /// The user Object Id. 
        /// This needs to match the id that is in the claim of the authentication token
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully retrieved
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ActivitiesDto> GetActivitiesAsync(System.Guid oid, string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Starts an activity timer for the activity
        /// </summary>
        /// <param name="oid">
        /// The user identity 
        /// (Needs to match the oid of the user authenticated in the security header</param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ActivityTimer> StartActivityTimerAsync(System.Guid oid, string culture, StartActivityTimerParameter startActivityTimerParameter);

        /// <summary>
        /// Starts an activity timer for the activity
        /// </summary>
        /// <param name="oid">
        /// The user identity 
        /// (Needs to match the oid of the user authenticated in the security header</param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ActivityTimer> StartActivityTimerAsync(System.Guid oid, string culture, StartActivityTimerParameter startActivityTimerParameter, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Ends an activity timer for the activity
        /// </summary>
        /// <param name="oid">
        /// The user identity 
        /// (Needs to match the oid of the user authenticated in the security header</param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task EndActivityTimerAsync(System.Guid oid, string culture, EndActivityTimerParameter endActivityTimerParameter);

        /// <summary>
        /// Ends an activity timer for the activity
        /// </summary>
        /// <param name="oid">
        /// The user identity 
        /// (Needs to match the oid of the user authenticated in the security header</param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task EndActivityTimerAsync(System.Guid oid, string culture, EndActivityTimerParameter endActivityTimerParameter, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Deletes the activity.
        /// </summary>
        /// <param name="oid">
        /// The user identity 
        /// (Needs to match the oid of the user authenticated in the security header</param>
        /// <param name="activityId">
        /// The activity id 
        /// (Needs to be the same as in the route map)
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeleteActivityAsync(System.Guid oid, int activityId, string culture);

        /// <summary>
        /// Deletes the activity.
        /// </summary>
        /// <param name="oid">
        /// The user identity 
        /// (Needs to match the oid of the user authenticated in the security header</param>
        /// <param name="activityId">
        /// The activity id 
        /// (Needs to be the same as in the route map)
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeleteActivityAsync(System.Guid oid, int activityId, string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Extends the activity timer for the activity
        /// </summary>
        /// <param name="oid">
        /// The user identity 
        /// (Needs to match the oid of the user authenticated in the security header</param>
        /// <param name="extendActivityTimerParameter">
        /// The parameter used to extend the activity timer
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ActivityTimer> ExtendActivityTimerAsync(System.Guid oid, string culture, ExtendActivityTimerParameter extendActivityTimerParameter);

        /// <summary>
        /// Extends the activity timer for the activity
        /// </summary>
        /// <param name="oid">
        /// The user identity 
        /// (Needs to match the oid of the user authenticated in the security header</param>
        /// <param name="extendActivityTimerParameter">
        /// The parameter used to extend the activity timer
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ActivityTimer> ExtendActivityTimerAsync(System.Guid oid, string culture, ExtendActivityTimerParameter extendActivityTimerParameter, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Creates an invite in the users circle to invite a member of the circle
        /// </summary>
        /// <returns>
        /// Returns the id of the invite created
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Guid> CircleCreateInviteAsync(System.Guid oid, string culture, CircleInviteDto inviteDto);

        /// <summary>
        /// Creates an invite in the users circle to invite a member of the circle
        /// </summary>
        /// <returns>
        /// Returns the id of the invite created
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Guid> CircleCreateInviteAsync(System.Guid oid, string culture, CircleInviteDto inviteDto, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Processes an action against an invite or member in the circle.
        /// </summary>
        /// <param name="oid">
        /// The user identity 
        /// (Needs to match the oid of the user authenticated in the security header)
        /// </param>
        /// <param name="circleAction">
        /// The action to process, see
        /// CircleActio
        /// </param>
        /// <param name="id">
        /// The id to action, this will either be in a request for an invite or the
        /// id of another user in the circle.
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task ProcessCircleActionAsync(System.Guid oid, CircleAction circleAction, System.Guid id, string culture);

        /// <summary>
        /// Processes an action against an invite or member in the circle.
        /// </summary>
        /// <param name="oid">
        /// The user identity 
        /// (Needs to match the oid of the user authenticated in the security header)
        /// </param>
        /// <param name="circleAction">
        /// The action to process, see
        /// CircleActio
        /// </param>
        /// <param name="id">
        /// The id to action, this will either be in a request for an invite or the
        /// id of another user in the circle.
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task ProcessCircleActionAsync(System.Guid oid, CircleAction circleAction, System.Guid id, string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Resend the invite to the membe
        /// </summary>
        /// <param name="oid">
        /// The user identity 
        /// (Needs to match the oid of the user authenticated in the security header)
        /// </param>
        /// <param name="id">
        /// The id of the invite
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task ResendCircleInviteAsync(System.Guid oid, System.Guid id, string newMessage, string culture);

        /// <summary>
        /// Resend the invite to the membe
        /// </summary>
        /// <param name="oid">
        /// The user identity 
        /// (Needs to match the oid of the user authenticated in the security header)
        /// </param>
        /// <param name="id">
        /// The id of the invite
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task ResendCircleInviteAsync(System.Guid oid, System.Guid id, string newMessage, string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Requests the update of member permissions
        /// </summary>
        /// <param name="oid">
        /// The user identity 
        /// (Needs to match the oid of the user authenticated in the security header)
        /// </param>
        /// <param name="id">
        /// The id of the member
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task CircleUpdatePermissionsAsync(System.Guid oid, System.Guid id, int permissions, string culture);

        /// <summary>
        /// Requests the update of member permissions
        /// </summary>
        /// <param name="oid">
        /// The user identity 
        /// (Needs to match the oid of the user authenticated in the security header)
        /// </param>
        /// <param name="id">
        /// The id of the member
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task CircleUpdatePermissionsAsync(System.Guid oid, System.Guid id, int permissions, string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Deletes a member or a pending invite within the circle
        /// </summary>
        /// <param name="oid">
        /// The user identity 
        /// (Needs to match the oid of the user authenticated in the security header)
        /// </param>
        /// <param name="id">
        /// The invite or user id to delete
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeleteCircleMemberOrInviteAsync(System.Guid oid, System.Guid id, string culture);

        /// <summary>
        /// Deletes a member or a pending invite within the circle
        /// </summary>
        /// <param name="oid">
        /// The user identity 
        /// (Needs to match the oid of the user authenticated in the security header)
        /// </param>
        /// <param name="id">
        /// The invite or user id to delete
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DeleteCircleMemberOrInviteAsync(System.Guid oid, System.Guid id, string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets a list of countries known by Valbevex
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ItemDto>> GetCountriesAsync(string culture);

        /// <summary>
        /// Gets a list of countries known by Valbevex
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ItemDto>> GetCountriesAsync(string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets a list of regions / provinces from within a given country
        /// </summary>
        /// <param name="country">
        /// The country from which you are requesting the regions / provinces of
        /// </param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ItemDto>> GetRegionsAsync(string country, string culture);

        /// <summary>
        /// Gets a list of regions / provinces from within a given country
        /// </summary>
        /// <param name="country">
        /// The country from which you are requesting the regions / provinces of
        /// </param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ItemDto>> GetRegionsAsync(string country, string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets the obejct id for the logged in user
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Guid> GetUserOidAsync(string culture);

        /// <summary>
        /// Gets the obejct id for the logged in user
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Guid> GetUserOidAsync(string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets the user details required by the mobile app.
        /// The user must also match that of the user authenticated in the security header.
        /// </summary>
        /// <param name="oid" example="ad1c71e4-e165-412e-9975-c418b68d8dd5">
        /// The user Object Id. 
        /// This needs to match the id that is in the claim of the authentication token
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully retrieved
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserDto> GetUserAsync(System.Guid oid, string culture);

        /// <summary>
        /// Gets the user details required by the mobile app.
        /// The user must also match that of the user authenticated in the security header.
        /// </summary>
        /// <param name="oid" example="ad1c71e4-e165-412e-9975-c418b68d8dd5">
        /// The user Object Id. 
        /// This needs to match the id that is in the claim of the authentication token
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully retrieved
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserDto> GetUserAsync(System.Guid oid, string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets the user details required by the mobile app.
        /// The user must also match that of the user authenticated in the security header.
        /// </summary>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully retrieved
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserDetailsDto> GetMyUserDetailsAsync(string culture);

        /// <summary>
        /// Gets the user details required by the mobile app.
        /// The user must also match that of the user authenticated in the security header.
        /// </summary>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully retrieved
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserDetailsDto> GetMyUserDetailsAsync(string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets the user details required by the mobile app.
        /// The user must also match that of the user authenticated in the security header.
        /// </summary>
        /// <param name="oid" example="ad1c71e4-e165-412e-9975-c418b68d8dd5">
        /// The user Object Id. 
        /// This needs to match the id that is in the claim of the authentication token
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully retrieved
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserDetailsDto> GetUserDetailsAsync(System.Guid oid, string culture);

        /// <summary>
        /// Gets the user details required by the mobile app.
        /// The user must also match that of the user authenticated in the security header.
        /// </summary>
        /// <param name="oid" example="ad1c71e4-e165-412e-9975-c418b68d8dd5">
        /// The user Object Id. 
        /// This needs to match the id that is in the claim of the authentication token
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully retrieved
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserDetailsDto> GetUserDetailsAsync(System.Guid oid, string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Creates the user in Valbevex
        /// The user must also match that of the user authenticated in the security header.
        /// </summary>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully created
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserDetailsDto> UserCreateAsync(string culture, UserDto userDto);

        /// <summary>
        /// Creates the user in Valbevex
        /// The user must also match that of the user authenticated in the security header.
        /// </summary>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully created
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserDetailsDto> UserCreateAsync(string culture, UserDto userDto, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Edits the user's profile
        /// The user must also match that of the user authenticated in the security header.
        /// </summary>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully updated
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserDetailsDto> UserEditAsync(System.Guid oid, string culture, UserDto userDto);

        /// <summary>
        /// Edits the user's profile
        /// The user must also match that of the user authenticated in the security header.
        /// </summary>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully updated
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserDetailsDto> UserEditAsync(System.Guid oid, string culture, UserDto userDto, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets a paged list of User Logs
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<PagedCollectionOfUserLog> GetUserLogsAsync(System.Guid oid, string culture, GetUserLogsParameter getUserLogsParameter);

        /// <summary>
        /// Gets a paged list of User Logs
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<PagedCollectionOfUserLog> GetUserLogsAsync(System.Guid oid, string culture, GetUserLogsParameter getUserLogsParameter, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Starts a help request for the supplied user
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<HelpRequest> HelpRequestAsync(System.Guid? oid, string culture, HelpRequestParameter helpRequestParameter);

        /// <summary>
        /// Starts a help request for the supplied user
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<HelpRequest> HelpRequestAsync(System.Guid? oid, string culture, HelpRequestParameter helpRequestParameter, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Ends an help request for the supplied user
        /// </summary>
        /// <param name="oid">
        /// The user identity 
        /// (Needs to match the oid of the user authenticated in the security header)
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task EndHelpRequestAsync(System.Guid? oid, string culture, EndHelpRequestParameter endHelpRequestParameter);

        /// <summary>
        /// Ends an help request for the supplied user
        /// </summary>
        /// <param name="oid">
        /// The user identity 
        /// (Needs to match the oid of the user authenticated in the security header)
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task EndHelpRequestAsync(System.Guid? oid, string culture, EndHelpRequestParameter endHelpRequestParameter, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Acknowledges the help request of a member
        /// </summary>
        /// <param name="oid">
        /// The oid of the receiver of the help request
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task AcknowledgeHelpRequestAsync(System.Guid? oid, System.Guid? memberOid, string culture);

        /// <summary>
        /// Acknowledges the help request of a member
        /// </summary>
        /// <param name="oid">
        /// The oid of the receiver of the help request
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task AcknowledgeHelpRequestAsync(System.Guid? oid, System.Guid? memberOid, string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Updates a user's IVR settings
        /// </summary>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateUserIvrSettingsAsync(System.Guid? oid, string culture, UserIvrSettingsDto userIvrSettingsDto);

        /// <summary>
        /// Updates a user's IVR settings
        /// </summary>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateUserIvrSettingsAsync(System.Guid? oid, string culture, UserIvrSettingsDto userIvrSettingsDto, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets the user's IVR settings
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserIvrSettingsDto> GetUserIvrSettingsAsync(System.Guid? oid, string culture);

        /// <summary>
        /// Gets the user's IVR settings
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserIvrSettingsDto> GetUserIvrSettingsAsync(System.Guid? oid, string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Updates a user's general settings
        /// </summary>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateUserGeneralSettingsAsync(System.Guid? oid, string culture, UserGeneralSettingsDto userGeneralSettingsDto);

        /// <summary>
        /// Updates a user's general settings
        /// </summary>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateUserGeneralSettingsAsync(System.Guid? oid, string culture, UserGeneralSettingsDto userGeneralSettingsDto, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets the users general settings
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserGeneralSettingsDto> GetUserGeneralSettingsAsync(System.Guid? oid, string culture);

        /// <summary>
        /// Gets the users general settings
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserGeneralSettingsDto> GetUserGeneralSettingsAsync(System.Guid? oid, string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Updates a user's wellness check settings
        /// </summary>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateUserWellnessCheckSettingsAsync(System.Guid? oid, string culture, UserWellnessCheckSettingsDto userWellnessCheckSettingsDto);

        /// <summary>
        /// Updates a user's wellness check settings
        /// </summary>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateUserWellnessCheckSettingsAsync(System.Guid? oid, string culture, UserWellnessCheckSettingsDto userWellnessCheckSettingsDto, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets the users wellness check settings
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserWellnessCheckSettingsDto> GetUserWellnessCheckSettingsAsync(System.Guid? oid, string culture);

        /// <summary>
        /// Gets the users wellness check settings
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserWellnessCheckSettingsDto> GetUserWellnessCheckSettingsAsync(System.Guid? oid, string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Updates a user's wellness check pause settings
        /// </summary>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateUserWellnessCheckPauseSettingsAsync(System.Guid? oid, string culture, UserWellnessCheckPauseSettingsDto userWellnessCheckPauseSettings);

        /// <summary>
        /// Updates a user's wellness check pause settings
        /// </summary>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateUserWellnessCheckPauseSettingsAsync(System.Guid? oid, string culture, UserWellnessCheckPauseSettingsDto userWellnessCheckPauseSettings, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets the users wellness check pause settings
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserWellnessCheckPauseSettingsDto> GetUserWellnessCheckPauseSettingsAsync(System.Guid? oid, string culture);

        /// <summary>
        /// Gets the users wellness check pause settings
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserWellnessCheckPauseSettingsDto> GetUserWellnessCheckPauseSettingsAsync(System.Guid? oid, string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Updates a user's activity settings
        /// </summary>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateUserActivitySettingsAsync(System.Guid? oid, string culture, UserActivitySettingsDto userActivitySettingsDto);

        /// <summary>
        /// Updates a user's activity settings
        /// </summary>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateUserActivitySettingsAsync(System.Guid? oid, string culture, UserActivitySettingsDto userActivitySettingsDto, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets the user's activity settings
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserActivitySettingsDto> GetUserActivitySettingsAsync(System.Guid? oid, string culture);

        /// <summary>
        /// Gets the user's activity settings
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserActivitySettingsDto> GetUserActivitySettingsAsync(System.Guid? oid, string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Updates a user's settings
        /// </summary>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        [System.Obsolete]
        System.Threading.Tasks.Task UpdateUserSettingsAsync(System.Guid? oid, string culture, UserSettingsDto userSettingsDto);

        /// <summary>
        /// Updates a user's settings
        /// </summary>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        [System.Obsolete]
        System.Threading.Tasks.Task UpdateUserSettingsAsync(System.Guid? oid, string culture, UserSettingsDto userSettingsDto, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets the user's settings
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        [System.Obsolete]
        System.Threading.Tasks.Task<UserSettingsDto> GetUserSettingsAsync(System.Guid? oid, string culture);

        /// <summary>
        /// Gets the user's settings
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        [System.Obsolete]
        System.Threading.Tasks.Task<UserSettingsDto> GetUserSettingsAsync(System.Guid? oid, string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Reports to Valbevex that the user is okay
        /// </summary>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserWellnessCheck> UserWellnessCheckReportOkAsync(System.Guid? oid, string culture, UserWellnessCheckReportOkParameter userWellnessCheckReportOkParameter);

        /// <summary>
        /// Reports to Valbevex that the user is okay
        /// </summary>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserWellnessCheck> UserWellnessCheckReportOkAsync(System.Guid? oid, string culture, UserWellnessCheckReportOkParameter userWellnessCheckReportOkParameter, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Updates a users wellness check timer
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserWellnessCheck> UpdateUserWellnessCheckAsync(System.Guid? oid, string culture, UserWellnessCheckSettingsDto userWellnessCheckDto);

        /// <summary>
        /// Updates a users wellness check timer
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserWellnessCheck> UpdateUserWellnessCheckAsync(System.Guid? oid, string culture, UserWellnessCheckSettingsDto userWellnessCheckDto, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Retrieves a users media file and the details of it
        /// </summary>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<FileResponse> GetMediaAsync(System.Guid? oid, System.Guid? mid, MediaFetch? mediaFetch, string culture);

        /// <summary>
        /// Retrieves a users media file and the details of it
        /// </summary>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<FileResponse> GetMediaAsync(System.Guid? oid, System.Guid? mid, MediaFetch? mediaFetch, string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Uploads a media file
        /// </summary>
        /// <param name="oid">
        /// The user identity 
        /// (Needs to match the oid of the user authenticated in the security header)
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserMediaDto> UploadMediaAsync(System.Guid? oid, MediaCategory? mediaCategory, string culture, FileParameter formFile);

        /// <summary>
        /// Uploads a media file
        /// </summary>
        /// <param name="oid">
        /// The user identity 
        /// (Needs to match the oid of the user authenticated in the security header)
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserMediaDto> UploadMediaAsync(System.Guid? oid, MediaCategory? mediaCategory, string culture, FileParameter formFile, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Delete a user's media
        /// </summary>
        /// <param name="oid">
        /// The user identity 
        /// (Needs to match the oid of the user authenticated in the security header)
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserMediaDto> DeleteMediaAsync(System.Guid? oid, System.Guid? mediaId, string culture);

        /// <summary>
        /// Delete a user's media
        /// </summary>
        /// <param name="oid">
        /// The user identity 
        /// (Needs to match the oid of the user authenticated in the security header)
        /// </param>
        /// <returns>
        /// Returns HttpStatusCode of 200 if data sucessfully processed
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserMediaDto> DeleteMediaAsync(System.Guid? oid, System.Guid? mediaId, string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Send a one-touch verification code to verify a channel (EMAIL || SMS || VOICE)
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserIvrSettingsDto> SendVerificationCodeAsync(System.Guid? oid, string channel, string culture);

        /// <summary>
        /// Send a one-touch verification code to verify a channel (EMAIL || SMS || VOICE)
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserIvrSettingsDto> SendVerificationCodeAsync(System.Guid? oid, string channel, string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Processes the receipt of a verification code
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserPhoneNumberVerificationStatusDto> ProcessVerificationCodeAsync(System.Guid? oid, string code, string culture);

        /// <summary>
        /// Processes the receipt of a verification code
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<UserPhoneNumberVerificationStatusDto> ProcessVerificationCodeAsync(System.Guid? oid, string code, string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Verify the email
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task VerifyEmailAsync(System.Guid? code, string culture);

        /// <summary>
        /// Verify the email
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task VerifyEmailAsync(System.Guid? code, string culture, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Resend a verification of email
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task ResendVerificationEmailAsync(string culture);

        /// <summary>
        /// Resend a verification of email
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task ResendVerificationEmailAsync(string culture, System.Threading.CancellationToken cancellationToken);
    }
}
