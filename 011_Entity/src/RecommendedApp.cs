/*
 * Gives a recommended app a Stars array that is rebuilt from Star on each read.
 */
namespace Entity
{
    public class RecommendedApp : AppBase
    {
        /// <summary>
        /// 星级数组
        /// </summary>
        public byte[] Stars
        {
            get
            {
                byte starNum = 5;
                // Capped at five: Star 3 yields {1,1,1}, Star 9 yields five ones, and Star 0
                // yields an empty array.
                if(Star < 5)
                    starNum = Star;
                byte[] arrStars = new byte[starNum];   //默认值为0
                for (int i = 0; i < starNum; i++)
                    arrStars[i] = 1;

                return arrStars;
            }
        }
    }
}
