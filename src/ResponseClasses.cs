/*
 * Email login and registration replies. Login carries a status string plus access token, token
 * type, user id and name, expiry and race id. Registration carries a success flag plus token, name
 * and email.
 */
using Newtonsoft.Json;

public class EmailLoginResponseData
{
    public string access_token { get; set; }
    public string token_type { get; set; }
    public int user_id { get; set; }
    public string user_name { get; set; }
    public int expires_in { get; set; }
    public int race_id { get; set; }
}

public class EmailLoginResponse
{
    public string status { get; set; }
    public EmailLoginResponseData data { get; set; }
}

public class EmailRegistrationResponseData
{
    public string token { get; set; }
    public string name { get; set; }

    public string email { get; set; }
}

public class EmailRegistrationResponse
{
    public bool success { get; set; }
    public EmailRegistrationResponseData data { get; set; }
}
