/*
 * Turns each subfolder of a source folder into one .hpp config file that holds a class named after
 * the subfolder, with a scripts[] array. Main takes up to three optional arguments: the source
 * folder, the target folder and a prefix for output names. It clears the target folder through
 * clearFolder, then flattens each file in each subfolder to a single line without comments and
 * adds it as a pair of file name and text. Only direct subfolders are read, and only the files
 * directly inside them.
 */
using System;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;

namespace Altis_Script_HPP_Creator
{
    class Program
    {
        static void Main(string[] args)
        {
            // A default applies to each missing argument on its own, so passing one argument
            // changes only the source folder.
            string sourceFolderName = "";
            if (args.Length >= 1)
            {
                sourceFolderName = args[0];
            }
            else
            {
                sourceFolderName = "/Base Files";
            }
            string targetFolderName = "";
            if (args.Length >= 2)
            {
                targetFolderName = args[1];
            }
            else
            {
                targetFolderName = "/HPP Files";
            }
            string targetFileName = "";
            if (args.Length >= 3)
            {
                targetFileName = args[2];
            }
            else
            {
                targetFileName = "Config_Scripts_";
            }

            string fileExtention = ".hpp";
            // Any nonzero value clears the target folder first, and zero keeps its existing files.
            int clean = 1;

            Console.WriteLine("Reading files and folders from " + sourceFolderName);
            Console.WriteLine("Saving configs to " + targetFolderName);
            Console.WriteLine("Saving configs with name " + targetFileName + "(foldername)");

            if(clean != 0)
            {
                Console.WriteLine("Clearing destination folder.");
                clearFolder(targetFolderName);
            }
            System.Threading.Thread.Sleep(1500);

            DirectoryInfo parent = new DirectoryInfo(sourceFolderName);

            foreach (var folder in parent.GetDirectories())
            {
                string foldername = folder.Name;
                string folderHpp = "class " + foldername + " { \n";
                folderHpp += "    scripts[] = { \n"; 
                foreach (var item in folder.GetFiles())
                {
                    string fileName = Path.GetFileNameWithoutExtension(item.Name);
                    // A file whose name is only an extension, such as ".gitignore", gives an empty
                    // name here and is skipped.
                    if (fileName != "")
                    {
                        string fileText = "";                        
                        using (StreamReader file = item.OpenText())
                        {
                            string line = "";
                            while ((line = file.ReadLine()) != null)
                            {
                                // replace all block comments
                                string blockCommentPattern = @"/\*.*?\*/";
                                Regex reBlockComments = new Regex(blockCommentPattern);
                                fileText = reBlockComments.Replace(fileText, "");
                                // replace all line comments
                                string lineCommentPattern = @"//.*";
                                Regex reLineComments = new Regex(lineCommentPattern);
                                fileText = reLineComments.Replace(fileText, "");

                                // Each double quote becomes four because the text is written
                                // inside a quoted string of the entry below. Line breaks are dropped and
                                // tabs become spaces, so a whole script ends up on one line.
                                fileText += line.Replace("\r", "").Replace("\n", "").Replace("\"", "\"\"\"\"").Replace("\t", " ");

                                // replace multiple whitespaces
                                string multipleWhitespacePattern = @"\s+";
                                Regex reWhitespace = new Regex(multipleWhitespacePattern);
                                fileText = reWhitespace.Replace(fileText, " ");
                            }
                        }
                        // strip comments left on the last line
                        fileText = new Regex(@"/\*.*?\*/").Replace(fileText, "");
                        fileText = new Regex(@"//.*").Replace(fileText, "");
                        folderHpp += "        {\n";
                        folderHpp += "            \"" + fileName + "\",\n";
                        folderHpp += "            \"" + fileText + "\"\n";
                        folderHpp += "        },\n";
                    }
                }
                // The last two characters are the ",\n" of the final entry. With no entries they
                // are the " \n" after the opening brace, which leaves "scripts[] = {" followed by
                // a newline.
                folderHpp = folderHpp.Substring(0, folderHpp.Length - 2) + "\n"; // remove trailing comma
                folderHpp += "    };\n";
                folderHpp += "};";

                // For example, the subfolder "Admin" with the default prefix is written as
                // "Config_Scripts_Admin.hpp".
                foldername = targetFileName + foldername + fileExtention;
                File.WriteAllText(targetFolderName + "/" + foldername, folderHpp);
            }
        }

        /// <summary>
        /// Empties the given folder, creating it if it is missing, by deleting its files and then
        /// clearing and removing each subfolder in turn.
        /// </summary>
        private static void clearFolder(string FolderName)
        {
            // The folder is made when it does not exist yet, as on a first run.
            DirectoryInfo dir = Directory.CreateDirectory(FolderName);

            foreach (FileInfo fi in dir.GetFiles())
            {
                fi.Delete();
            }

            foreach (DirectoryInfo di in dir.GetDirectories())
            {
                // A subfolder's contents go first because DirectoryInfo.Delete() without arguments
                // removes only an empty directory.
                clearFolder(di.FullName);
                di.Delete();
            }
        }
    }
}
