namespace CYREVIA.Mercury.WebInterface.ActiveX.Finger
{
    /// <summary>
    /// Interface que se comunica con el web interface. Esta es parte del control que realiza la comparación entre huellas digitales.
    /// </summary>
    public interface iFingerMatcher
    {
        /// <summary>
        /// Propiedad donde se carga el archivo plantilla
        /// </summary>
        string Base_Value_ToCompare { set; }
    }
}
