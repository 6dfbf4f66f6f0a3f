/// <summary>
/// Заголовок ответа сервера на команду JSON: имя команды и код ошибки (0, если команда выполнена)
/// </summary>
[System.Serializable]
public class ServerReply
{
    public string cmd;
    public int error;
}
