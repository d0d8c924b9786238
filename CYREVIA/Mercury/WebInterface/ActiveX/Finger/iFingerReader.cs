namespace CYREVIA.Mercury.WebInterface.ActiveX.Finger
{
    /// <summary>
    /// Interfaz para exponer en un formulario el nombre del archivo de la imagen de la huella y variables del sistema. 
    /// </summary>
    public interface iFingerReader
    {
        /// <summary>
        /// Nombre del archivo resultado de la lectura de la huella
        /// </summary>
        string Valor { get; }
    }
}
