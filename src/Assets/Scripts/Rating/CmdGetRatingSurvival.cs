/*
 * Fetches the survival rating list and delivers it through a callback. It accepts either the JSON
 * path inherited from CmdGetRating or a compact binary reply. The JSON path runs the base
 * ProcessData first and then passes view.data on, while the byte path decodes entries itself and
 * passes a newly built array.
 */
namespace Rating
{
    public class CmdGetRatingSurvival : CmdGetRating
    {
        private OnDataRecievedDelegate _recieveCallback;

        public CmdGetRatingSurvival(OnDataRecievedDelegate callback)
        {
            _recieveCallback = callback;
        }

        protected override void ProcessData(GetRatingInfoView view)
        {
            base.ProcessData(view);

            if (_recieveCallback != null)
            {
                _recieveCallback(view.data);
            }
        }

        /// <summary>
        /// Expected layout: a marker byte, an entry count byte, then for each entry a short string
        /// read by ConversionRules, a four-byte score, a score-type byte and a level byte. A
        /// different marker or a count of zero returns false without calling back.
        /// </summary>
        public override bool ProcessCommand(byte[] bytes)
        {
            if (bytes[0] == 'f') //'f'
            {
                byte responseLength = bytes[1];
                if (responseLength > 0)
                {
                    int offset = 2;
                    System.Text.Encoding utf8 = System.Text.Encoding.UTF8;

                    var ratingSurvivalList = new System.Collections.Generic.List<GetRatingInfo>(responseLength);
                    // With a count of 2, the loop reads two entries, each one starting where the
                    // previous entry's level byte ended.
                    for (int i = 0; i < responseLength; i++)
                    {
                        // GetShortStringFromBytes advances offset by reference, but the int reader
                        // takes offset by value, hence the manual += 4 after it.
                        string userName = ConversionRules.GetShortStringFromBytes(bytes, ref offset);
                        int score = ConversionRules.GetIntFromBytes(bytes, offset);
                        offset += 4;
                        byte scoreType = bytes[offset];
                        offset += 1;
                        byte level = bytes[offset];
                        offset += 1;

                        GetRatingInfo ratingInfo =
                            new GetRatingInfo
                            {
                                userName = userName,
                                score = score,
                                scoreType = scoreType,
                                level = level
                            };

                        ratingSurvivalList.Add(ratingInfo);
                    }

                    if (_recieveCallback != null)
                    {
                        _recieveCallback(ratingSurvivalList.ToArray());
                    }

                    return true;
                }
            }

            return false;
        }
    }
}
