/*
 * Uses the shared validation log service unchanged, except that its file location is the client's
 * validation log path.
 */
using static TorleLor.Client.Library.ClientConstants;
using TorleLor.Shared.Services.Validation;


namespace TorleLor.Client.Library.Services;

public class ClientValidationLogService : ValidationLogService
{
    public ClientValidationLogService() : base()
    {
    }

    protected override string Location => AppLocations.ValidationLog;
}
