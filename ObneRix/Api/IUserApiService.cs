/*
 * Declares the client's HTTP calls to the backend through Refit attributes. These cover login and
 * sign-up, password and account actions, feedback, plan listing, session lookup and rule-set
 * management. Refit builds the implementation: it sends each call to its relative path against the
 * HttpClient's base address and deserializes the reply into ApiResponse<T>. Optional query
 * parameters left null, such as region, template or keyword, are dropped from the URL. The geosite
 * and geoip lists default to page 1 with 20 items.
 */
using System.Threading.Tasks;
using Refit;
using ObneRix.Core.Models;
using ObneRix.Core.Models.Rules;
using ObneRix.Core.Models.Responses;

namespace ObneRix.Api
{
    /// <summary>
    /// All paths share the /client/v1 prefix, and callers get the server reply wrapped in
    /// ApiResponse&lt;T&gt; rather than the bare payload.
    /// </summary>
    public interface IUserApiService
    {
        // 账户相关
        [Post("/client/v1/login")]
        Task<ApiResponse<LoginResponse>> Login([Body] LoginRequest request);
        /// <summary>
        /// Signout posts with no body, unlike the other account calls.
        /// </summary>
        [Post("/client/v1/logout")]
        Task<ApiResponse<LogoutResponse>> Signout();
        [Post("/client/v1/oauth/google/login")]
        Task<ApiResponse<GoogleLoginResponse>> GoogleLogin([Body] GoogleLoginRequest request);
        /// <summary>
        /// Apple sign-in reuses the Google request and response types, so both providers send and
        /// receive the same shape.
        /// </summary>
        [Post("/client/v1/oauth/apple/login")]
        Task<ApiResponse<GoogleLoginResponse>> AppleLogin([Body] GoogleLoginRequest request);
        [Post("/client/v1/signup")]
        Task<ApiResponse<AuthResponse>> Signup([Body] SignupRequest request);
        [Post("/client/v1/account/password")]
        Task<ApiResponse<ChangePasswordResponse>> ChangePassword([Body] ChangePasswordRequest request);
        [Post("/client/v1/account/forget")]
        Task<ApiResponse<ForgetResponse>> ForgetPassword([Body] ForgetPasswordRequest request);
        [Post("/client/v1/account/delete")]
        Task<ApiResponse<DeleteResponse>> DeleteAccount([Body] DeleteAccountRequest request);
        /// <summary>
        /// This call uses the same path as DeleteAccount but is sent as DELETE with a body, so the
        /// HTTP method alone separates confirming a deletion from requesting one.
        /// </summary>
        [Delete("/client/v1/account/delete")]
        Task<ApiResponse<DeleteResponse>> ConfirmDeleteAccount([Body] ConfirmDeleteRequest request);
        [Post("/client/v1/ticket")]
        Task<ApiResponse<FeedbackResponse>> SubmitFeedback([Body] FeedbackRequest request);
        [Post("/client/v1/account/bind")]
        Task<ApiResponse<BindResponse>> BindEmail([Body] BindEmailRequest request);




        [Get("/client/v1/plan")]
        Task<ApiResponse<PlanListResponse>> GetPlanList();



        // ====================================================================
        // 会话接口
        // ====================================================================

        [Get("/client/v1/session")]
        Task<ApiResponse<SessionInfoResponse>> GetSession(
            [Query] string region = null,
            [Query] string template = null
        );


        // ====================================================================
        // 规则管理
        // ====================================================================
        // 1. 获取已选规则列表
        [Get("/client/v1/account/rule/set")]
        Task<ApiResponse<MyRulesResponse>> getMyRules();

        // 2. 获取 geosite 可选列表
        [Get("/client/v1/singbox/rule/set/geosite")]
        Task<ApiResponse<RuleSetResponse>> geositeList(
            [Query] int page = 1,
            [Query] int limit = 20,
            [Query] string keyword = null
        );

        // 3. 获取 geoip 可选列表
        [Get("/client/v1/singbox/rule/set/geoip")]
        Task<ApiResponse<RuleSetResponse>> geoipList(
            [Query] int page = 1,
            [Query] int limit = 20,
            [Query] string keyword = null
        );

        // 4. 批量更新规则集
        [Post("/client/v1/account/rule/set")]
        Task<ApiResponse<UpdateRuleResponse>> updateRules([Body] RuleSetUpdateRequest request);

        // 5. 批量删除规则
        [Delete("/client/v1/account/rule/set")]
        Task<ApiResponse<UpdateRuleResponse>> deleteRules([Body] DeleteRulesRequest request);
    }
}
