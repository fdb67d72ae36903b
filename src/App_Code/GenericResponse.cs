using System.Collections.Generic;

namespace FT.GenericBL
{
    /// <summary>
    /// Outcome of a business call: ResponseStatus, and the messages that say why it failed.
    /// </summary>
    public class GenericResponse
    {
        public bool ResponseStatus { get; set; }
        /// <summary>
        /// Never null. It starts empty and ResponseStatus starts false, so a caller only has to set
        /// what it finds.
        /// </summary>
        public List<string> Messages { get; } = new List<string>();
    }
}
