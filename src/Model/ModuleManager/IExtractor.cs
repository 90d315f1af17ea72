using System.Threading.Tasks;

namespace Install.Model.ModuleManager
{
    /// <summary>
    /// Interface for decompression of module
    /// <para>
    /// モジュールの解凍を行うインターフェース
    /// </para>
    /// </summary>
    public interface IExtractor
    {
        /// <summary>
        /// Extracts the package file and returns the path of extracted directory string.
        /// <para>
        /// パッケージファイルを解凍して
        /// 解凍先ディレクトリのパス文字列を返す
        /// </para>
        /// </summary>
        /// <param name="cmdGenerator">cmdGenerator class</param>
        /// <returns>Path of decompressed file</returns>
        Task<string> ExtractPackage(CommandGenerator cmdGenerator);
    }
}
