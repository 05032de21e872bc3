#pragma warning disable
namespace Refit.Implementation
{
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::ObneRix.BusinessRefitInternalGenerated.Preserve]
    [global::System.Reflection.Obfuscation(Exclude=true)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    static class GeneratedObneRix
    {
        [global::System.Runtime.CompilerServices.ModuleInitializer]
        [global::System.Diagnostics.CodeAnalysis.DynamicDependency(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.All, typeof(global::Refit.Implementation.GeneratedObneRix))]
        public static void Initialize()
        {
        }

        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::ObneRix.BusinessRefitInternalGenerated.Preserve]
        [global::System.Reflection.Obfuscation(Exclude=true)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        class ObneRixApiIUserApiService : global::ObneRix.Api.IUserApiService
        {
            
            /// <inheritdoc />
            public global::System.Net.Http.HttpClient Client { get; }

            readonly IRequestBuilder requestBuilder;

            public ObneRixApiIUserApiService(global::System.Net.Http.HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <inheritdoc />
            public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Api.LoginResponse>> Login(global::ObneRix.Api.LoginRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("Login", new global::System.Type[] { typeof(global::ObneRix.Api.LoginRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Api.LoginResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.LogoutResponse>> Signout()
            {
                var arguments = new object[] {  };
                var func = requestBuilder.BuildRestResultFuncForMethod("Signout", new global::System.Type[] {  });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.LogoutResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.GoogleLoginResponse>> GoogleLogin(global::ObneRix.Api.GoogleLoginRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("GoogleLogin", new global::System.Type[] { typeof(global::ObneRix.Api.GoogleLoginRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.GoogleLoginResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.GoogleLoginResponse>> AppleLogin(global::ObneRix.Api.GoogleLoginRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("AppleLogin", new global::System.Type[] { typeof(global::ObneRix.Api.GoogleLoginRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.GoogleLoginResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.AuthResponse>> Signup(global::ObneRix.Api.SignupRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("Signup", new global::System.Type[] { typeof(global::ObneRix.Api.SignupRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.AuthResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.ChangePasswordResponse>> ChangePassword(global::ObneRix.Api.ChangePasswordRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("ChangePassword", new global::System.Type[] { typeof(global::ObneRix.Api.ChangePasswordRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.ChangePasswordResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.ForgetResponse>> ForgetPassword(global::ObneRix.Api.ForgetPasswordRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("ForgetPassword", new global::System.Type[] { typeof(global::ObneRix.Api.ForgetPasswordRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.ForgetResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.DeleteResponse>> DeleteAccount(global::ObneRix.Api.DeleteAccountRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("DeleteAccount", new global::System.Type[] { typeof(global::ObneRix.Api.DeleteAccountRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.DeleteResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.DeleteResponse>> ConfirmDeleteAccount(global::ObneRix.Api.ConfirmDeleteRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("ConfirmDeleteAccount", new global::System.Type[] { typeof(global::ObneRix.Api.ConfirmDeleteRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.DeleteResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.FeedbackResponse>> SubmitFeedback(global::ObneRix.Api.FeedbackRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("SubmitFeedback", new global::System.Type[] { typeof(global::ObneRix.Api.FeedbackRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.FeedbackResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.BindResponse>> BindEmail(global::ObneRix.Api.BindEmailRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("BindEmail", new global::System.Type[] { typeof(global::ObneRix.Api.BindEmailRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.BindResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.PlanListResponse>> GetPlanList()
            {
                var arguments = new object[] {  };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetPlanList", new global::System.Type[] {  });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.PlanListResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.SessionInfoResponse>> GetSession(string region, string template)
            {
                var arguments = new object[] { region, template };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetSession", new global::System.Type[] { typeof(string), typeof(string) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.SessionInfoResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Rules.MyRulesResponse>> getMyRules()
            {
                var arguments = new object[] {  };
                var func = requestBuilder.BuildRestResultFuncForMethod("getMyRules", new global::System.Type[] {  });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Rules.MyRulesResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Rules.RuleSetResponse>> geositeList(int page, int limit, string keyword)
            {
                var arguments = new object[] { page, limit, keyword };
                var func = requestBuilder.BuildRestResultFuncForMethod("geositeList", new global::System.Type[] { typeof(int), typeof(int), typeof(string) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Rules.RuleSetResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Rules.RuleSetResponse>> geoipList(int page, int limit, string keyword)
            {
                var arguments = new object[] { page, limit, keyword };
                var func = requestBuilder.BuildRestResultFuncForMethod("geoipList", new global::System.Type[] { typeof(int), typeof(int), typeof(string) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Rules.RuleSetResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Rules.UpdateRuleResponse>> updateRules(global::ObneRix.Core.Models.Rules.RuleSetUpdateRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("updateRules", new global::System.Type[] { typeof(global::ObneRix.Core.Models.Rules.RuleSetUpdateRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Rules.UpdateRuleResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            public async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Rules.UpdateRuleResponse>> deleteRules(global::ObneRix.Core.Models.Rules.DeleteRulesRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("deleteRules", new global::System.Type[] { typeof(global::ObneRix.Core.Models.Rules.DeleteRulesRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Rules.UpdateRuleResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Api.LoginResponse>> global::ObneRix.Api.IUserApiService.Login(global::ObneRix.Api.LoginRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("Login", new global::System.Type[] { typeof(global::ObneRix.Api.LoginRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Api.LoginResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.LogoutResponse>> global::ObneRix.Api.IUserApiService.Signout()
            {
                var arguments = new object[] {  };
                var func = requestBuilder.BuildRestResultFuncForMethod("Signout", new global::System.Type[] {  });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.LogoutResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.GoogleLoginResponse>> global::ObneRix.Api.IUserApiService.GoogleLogin(global::ObneRix.Api.GoogleLoginRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("GoogleLogin", new global::System.Type[] { typeof(global::ObneRix.Api.GoogleLoginRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.GoogleLoginResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.GoogleLoginResponse>> global::ObneRix.Api.IUserApiService.AppleLogin(global::ObneRix.Api.GoogleLoginRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("AppleLogin", new global::System.Type[] { typeof(global::ObneRix.Api.GoogleLoginRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.GoogleLoginResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.AuthResponse>> global::ObneRix.Api.IUserApiService.Signup(global::ObneRix.Api.SignupRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("Signup", new global::System.Type[] { typeof(global::ObneRix.Api.SignupRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.AuthResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.ChangePasswordResponse>> global::ObneRix.Api.IUserApiService.ChangePassword(global::ObneRix.Api.ChangePasswordRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("ChangePassword", new global::System.Type[] { typeof(global::ObneRix.Api.ChangePasswordRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.ChangePasswordResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.ForgetResponse>> global::ObneRix.Api.IUserApiService.ForgetPassword(global::ObneRix.Api.ForgetPasswordRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("ForgetPassword", new global::System.Type[] { typeof(global::ObneRix.Api.ForgetPasswordRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.ForgetResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.DeleteResponse>> global::ObneRix.Api.IUserApiService.DeleteAccount(global::ObneRix.Api.DeleteAccountRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("DeleteAccount", new global::System.Type[] { typeof(global::ObneRix.Api.DeleteAccountRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.DeleteResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.DeleteResponse>> global::ObneRix.Api.IUserApiService.ConfirmDeleteAccount(global::ObneRix.Api.ConfirmDeleteRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("ConfirmDeleteAccount", new global::System.Type[] { typeof(global::ObneRix.Api.ConfirmDeleteRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.DeleteResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.FeedbackResponse>> global::ObneRix.Api.IUserApiService.SubmitFeedback(global::ObneRix.Api.FeedbackRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("SubmitFeedback", new global::System.Type[] { typeof(global::ObneRix.Api.FeedbackRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.FeedbackResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.BindResponse>> global::ObneRix.Api.IUserApiService.BindEmail(global::ObneRix.Api.BindEmailRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("BindEmail", new global::System.Type[] { typeof(global::ObneRix.Api.BindEmailRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.BindResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.PlanListResponse>> global::ObneRix.Api.IUserApiService.GetPlanList()
            {
                var arguments = new object[] {  };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetPlanList", new global::System.Type[] {  });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Responses.PlanListResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.SessionInfoResponse>> global::ObneRix.Api.IUserApiService.GetSession(string region, string template)
            {
                var arguments = new object[] { region, template };
                var func = requestBuilder.BuildRestResultFuncForMethod("GetSession", new global::System.Type[] { typeof(string), typeof(string) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.SessionInfoResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Rules.MyRulesResponse>> global::ObneRix.Api.IUserApiService.getMyRules()
            {
                var arguments = new object[] {  };
                var func = requestBuilder.BuildRestResultFuncForMethod("getMyRules", new global::System.Type[] {  });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Rules.MyRulesResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Rules.RuleSetResponse>> global::ObneRix.Api.IUserApiService.geositeList(int page, int limit, string keyword)
            {
                var arguments = new object[] { page, limit, keyword };
                var func = requestBuilder.BuildRestResultFuncForMethod("geositeList", new global::System.Type[] { typeof(int), typeof(int), typeof(string) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Rules.RuleSetResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Rules.RuleSetResponse>> global::ObneRix.Api.IUserApiService.geoipList(int page, int limit, string keyword)
            {
                var arguments = new object[] { page, limit, keyword };
                var func = requestBuilder.BuildRestResultFuncForMethod("geoipList", new global::System.Type[] { typeof(int), typeof(int), typeof(string) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Rules.RuleSetResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Rules.UpdateRuleResponse>> global::ObneRix.Api.IUserApiService.updateRules(global::ObneRix.Core.Models.Rules.RuleSetUpdateRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("updateRules", new global::System.Type[] { typeof(global::ObneRix.Core.Models.Rules.RuleSetUpdateRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Rules.UpdateRuleResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }

            /// <inheritdoc />
            async global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Rules.UpdateRuleResponse>> global::ObneRix.Api.IUserApiService.deleteRules(global::ObneRix.Core.Models.Rules.DeleteRulesRequest request)
            {
                var arguments = new object[] { request };
                var func = requestBuilder.BuildRestResultFuncForMethod("deleteRules", new global::System.Type[] { typeof(global::ObneRix.Core.Models.Rules.DeleteRulesRequest) });
                var result = await ((global::System.Threading.Tasks.Task<global::Refit.ApiResponse<global::ObneRix.Core.Models.Rules.UpdateRuleResponse>>)func(Client, arguments)).ConfigureAwait(false);
                return result;
            }
        }
    }
}
