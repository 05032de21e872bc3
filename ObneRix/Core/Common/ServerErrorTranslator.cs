using ObneRix.Core.Resx;

namespace ObneRix.Core.Common;

/// <summary>
/// Turns the message in an API error object into the user's language. The server's messages are
/// matched without regard to case or surrounding spaces; anything else gives the general server
/// error text.
/// </summary>
public static class ServerErrorTranslator
{
    public static string Translate(string? serverMessage)
    {
        return serverMessage?.Trim().ToLowerInvariant() switch
        {
            "ok" => IxtalioUI.ServerErrorOk,
            "email already registered" => IxtalioUI.ServerErrorEmailAlreadyRegistered,
            "email already exists" => IxtalioUI.ServerErrorEmailAlreadyExists,
            "password is empty" => IxtalioUI.ServerErrorPasswordEmpty,
            "auth code is empty" => IxtalioUI.ServerErrorAuthCodeEmpty,
            "auth code error" => IxtalioUI.ServerErrorAuthCodeError,
            "delete account success" => IxtalioUI.ServerErrorDeleteAccountSuccess,
            "data is empty" => IxtalioUI.ServerErrorDataEmpty,
            "user invalid" => IxtalioUI.ServerErrorUserInvalid,
            "transaction request error" => IxtalioUI.ServerErrorTransactionRequest,
            "transaction data is empty" => IxtalioUI.ServerErrorTransactionDataEmpty,
            "confirm transfer" => IxtalioUI.ServerErrorConfirmTransfer,
            "data is not empty" => IxtalioUI.ServerErrorDataNotEmpty,
            "email linked apple id" => IxtalioUI.ServerErrorEmailLinkedAppleID,
            "subscribe after expiry" => IxtalioUI.ServerErrorSubscribeAfterExpiry,
            "message is empty" => IxtalioUI.ServerErrorMessageEmpty,
            "transaction id is empty" => IxtalioUI.ServerErrorTransactionIdEmpty,
            "rule not found" => IxtalioUI.ServerErrorRuleNotFound,
            "session invalid" => IxtalioUI.ServerErrorSessionInvalid,
            "invalid email or password format" => IxtalioUI.ServerErrorInvalidEmailOrPasswordFormat,
            "incorrect email or password" => IxtalioUI.ServerErrorIncorrectEmailOrPassword,
            "input is empty" => IxtalioUI.ServerErrorInputEmpty,
            "input data invalid" => IxtalioUI.ServerErrorInputDataInvalid,
            "token expired" => IxtalioUI.ServerErrorTokenExpired,
            "invalid token" => IxtalioUI.ServerErrorInvalidToken,
            "current password is empty" => IxtalioUI.ServerErrorCurrentPasswordEmpty,
            "new password is empty" => IxtalioUI.ServerErrorNewPasswordEmpty,
            "current password incorrect" => IxtalioUI.ServerErrorCurrentPasswordIncorrect,
            "password already created" => IxtalioUI.ServerErrorPasswordAlreadyCreated,
            "email is empty" => IxtalioUI.ServerErrorEmailEmpty,
            "email not exists" => IxtalioUI.ServerErrorEmailNotExists,
            "send mail error" => IxtalioUI.ServerErrorSendMailError,
            "account already bind email" => IxtalioUI.ServerErrorAccountAlreadyBindEmail,
            _ => IxtalioUI.ServerError
        };
    }
}
