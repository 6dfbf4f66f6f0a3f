namespace Rating
{
    /// <summary>
    /// Виды рейтинга; значение передаётся серверу как тип рейтинга
    /// </summary>
    public enum RatingType
    {
        VIP = 1,
        SURVIVAL = 2,
        HUNTERS = 3,
        RESOURCE = 4
    }
}
