/*
 * Plain holder of one user's quota figures: a max and used count per kind, monthly maxima for some
 * kinds, a paid flag and a user id, with nothing keeping used below max.
 */
namespace DravoTia
{
    public class pbmQuotaInfo
    {
        public int dedupeMax { get; set; }
        public int dedupeUsed { get; set; }
        public bool isPaidAccount { get; set; }
        public int migrateMax { get; set; }
        public int migrateUsed { get; set; }
        public int multiActMax { get; set; }
        public int multiActUsed { get; set; }
        public int pbmUserId { get; set; }
        public int photoMax { get; set; }
        public int photoUsed { get; set; }
        public int videoMax { get; set; }
        public int videoUsed { get; set; }

        /// <summary>
        /// Monthly maxima exist only for photo, video, migrate and dedupe; multiAct has none.
        /// </summary>
        public int photoMax_monthly { get; set; }
        public int videoMax_monthly { get; set; }
        public int migrateMax_monthly { get; set; }

        public int dedupeMax_monthly { get; set; }

        /// <summary>
        /// Leaves every property at zero or false until the setters assign it.
        /// </summary>
        public pbmQuotaInfo()
        {
        }
    }
}
