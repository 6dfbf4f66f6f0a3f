namespace Rating
{
    /// <summary>
    /// Ответ сервера со списком рейтинга
    /// </summary>
    public delegate void OnDataRecievedDelegate(GetRatingInfo[] data);
}
