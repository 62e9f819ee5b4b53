using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Reflection;
using System.IO;
using System.IO.IsolatedStorage;

namespace FolderHider
{
    /// <summary>
    /// Classe modelo para a janela principal
    /// </summary>
    public partial class MainWindow : Window
    {
        //conexao com o ficheiro .xml
        InteropINVars _ini;

        //localizacao da pasta do executavel
        String _location;

        /// <summary>
        /// Metodo construtor
        /// </summary>
        public MainWindow()
        {
            // Must come first: INI attaches handlers to controls created here.
            InitializeComponent();
            INI();
        }

        /// <summary>
        /// Metodo de inicializacao
        /// </summary>
        private void INI()
        {
            //iniciar a classe responcavel pela leitura do xml
            _ini = new InteropINVars(IsolatedStorageFile.GetUserStoreForAssembly());
            // obter a localizacao da pasta do executavel
            _location = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            // Colocar o evento de click no botao para executar a accao
            btn_main.Click += new RoutedEventHandler((sender, e)=> {
                // Both the button and Enter in the text box lead here.
                StartAction();
            });
            btn_main.ToolTip = "Execute command";

            // colocar o evento na caixa de texto para correr o comando ao apertar no enter
            txt_name.KeyDown += new KeyEventHandler(txt_name_KeyDown);

            // meter o focus na caixa de texto para ser possivel inserir os dados de imediato.
            txt_name.Focus();
        }




        /// <summary>
        /// Evento para executar o comando ao apertar no Enter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_name_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Return triggers a command. Other keys type into the box as usual.
            if (e.Key == Key.Return)
            {
                // executar o comando
                StartAction();
            }
        }


        /// <summary>
        /// Deteta o que o utilizador pretende e executa com os dados disponibilizados
        /// </summary>
        private void StartAction()
        {
            //Limpar os dados de resultados
            txt_results.Text = "";

            // o comando pretendido seguido dos parametros necessarios
            List<String> data;

            // The literal "!Help" is the fixed way back to the default list, even after the help
            // command is renamed. It has no "*", so GetData would reject it.
            if (txt_name.Text == "!Help")
            {
                DoHelpCMD();
                return;
            }

            data = GetData(txt_name.Text);

            // At least a command and one argument are required; every command takes a password.
            if (data == null || data.Count <= 1)
            {
                txt_results.Text = "Invalid command,\nType !Help for standard commandlist";
                return;
            }

            // The argument count must also match, so a known name with the wrong number of fields
            // falls through to "Invalid command".
            if (_ini.GetCommandIndex(data[0]) == 0 && data.Count == 2)
                DoHelpCMD(data[1]);
            else if (_ini.GetCommandIndex(data[0]) == 1 && data.Count == 2)
                ShowFolders(data[1]);
            else if (_ini.GetCommandIndex(data[0]) == 2 && data.Count == 3)
                ChangePass(data[1], data[2]);
            else if (_ini.GetCommandIndex(data[0]) == 3 && data.Count == 3)
                ShowHide(data[1], data[2]);
            else if (_ini.GetCommandIndex(data[0]) == 4 && data.Count == 4)
                ChangeCMD(data[1], data[2], data[3]);
            else
            // não válido o comando
            txt_results.Text = "Invalid command,\nType !Help for standard commandlist";
        }





        #region execution

        
        /// <summary>
        /// Mostra a caixa de texto com as explicacoes dos comandos by default
        /// </summary>
        private void DoHelpCMD()
        {
            txt_results.Text = "!Help - Standard commands " +
                                "\n!Help*[PASSWORD]# - Current commands " +
                                "\n!ShowList*[PASSWORD]# - Show all folders name"+
                                "\n!ChangeKP*[PASSWORD]*[NEWPASSWORD]# - Change Current password " +
                                "\n!FH*[FOLDERNAME]*[PASSWORD]# - Show\\Hide folder" +
                                "\n!ChgCMD*[OLDCMD]*[NEWCMD]*[PASSWORD]# - Change commands function";
        }

        /// <summary>
        /// Mostra a caixa de texto com as explicacoes do comandos.
        /// </summary>
        /// <param name="password">a pass, ja que o comando Help foi alterado</param>
        private void DoHelpCMD(String password)
        {
            // Plain, case-sensitive string comparison with the stored key.
            if (_ini.KEY != password)
            {
                txt_results.Text = "Password is invalid";
                return;
            }

            txt_results.Text = "!Help - Standard commands " +
                    "\n!" + _ini.GetCommand(0) + "*[PASSWORD]# - Current commands " +
                    "\n!" + _ini.GetCommand(1) + "*[PASSWORD]# - Show all folders name" +
                    "\n!" + _ini.GetCommand(2)+ "*[PASSWORD]*[NEWPASSWORD]# - Change Current password " +
                    "\n!" + _ini.GetCommand(3) + "*[FOLDERNAME]*[PASSWORD]# - Show\\Hide folder" +
                    "\n!" + _ini.GetCommand(4)+ "*[OLDCMD]*[NEWCMD]*[PASSWORD]# - Change commands function";
        }

        

        /// <summary>
        /// Mostra na caixa de texto a lista de pastas ocultadas
        /// </summary>
        /// <param name="password">a pass</param>
        private void ShowFolders(String password){
            if (_ini.KEY != password)
            {
                txt_results.Text = "Password is invalid";
                return;
            }

            // Folders builds a new list on each access, so the XML is walked once for Count and
            // again for the loop.
            txt_results.Text = "Nº Folders: "+_ini.Folders.Count+"\n\n";
            foreach (String folder in _ini.Folders)
            {
                txt_results.Text += folder + "\n";
            }
        }

        /// <summary>
        /// Mudar a Pass
        /// </summary>
        /// <param name="password">pass antiga</param>
        /// <param name="newPassword">pass nova</param>
        private void ChangePass(String password, String newPassword)
        {
            if (_ini.KEY != password)
            {
                txt_results.Text = "Password is invalid";
                return;
            }
            _ini.ChangePass(newPassword);
            txt_results.Text = "Password changed to " + newPassword;
        }

        /// <summary>
        /// Metodo que esconde ou mostra uma pasta
        /// </summary>
        /// <param name="folderName">nome da pasta</param>
        /// <param name="password">pass</param>
        private void ShowHide(String folderName, String password)
        {
            if (_ini.KEY != password)
            {
                txt_results.Text = "Password is invalid";
                return;
            }

            // Names are resolved against the program's folder, so only folders beside the
            // executable are handled.
            String location = System.IO.Path.Combine(_location, folderName);

            if (!Directory.Exists(location))
            {
                txt_results.Text = "Invalid folder";
                return;
            }

            DirectoryInfo info = new DirectoryInfo(location);

            String attributes = info.Attributes.ToString();

            // Treated as hidden only when both flags are set. A folder with just one of them gets
            // both added. Checking the enum text by substring relies on Enum.ToString listing flag
            // names.
            if(attributes.IndexOf("Hidden") != -1 && attributes.IndexOf("System") != -1)
            {
                // Attributes is written once per line, so each flag change is a separate write to
                // the file system.
                info.Attributes &= ~FileAttributes.Hidden;
                info.Attributes &= ~FileAttributes.System;
                // Removal is passed the name as typed and lower-cased inside; AddFolder and
                // RemoveFolder both lower-case, so case does not need to match.
                _ini.RemoveFolder(folderName);
                txt_results.Text = folderName + " is unHidden";
            }
            else
            {
                info.Attributes |= FileAttributes.Hidden;
                info.Attributes |= FileAttributes.System;
                _ini.AddFolder(folderName);
                txt_results.Text = folderName + " is Hidden";
            }
        }

        /// <summary>
        /// metodo que muda um comando
        /// </summary>
        /// <param name="oldCommand">commando atual</param>
        /// <param name="newCommand">novo comando</param>
        /// <param name="password">pass</param>
        private void ChangeCMD(String oldCommand, String newCommand, String password)
        {
            if (_ini.KEY != password)
            {
                txt_results.Text = "Password is invalid";
                return;
            }

            // The old name must be a current name, not a default, unless it was never changed.
            int index = _ini.GetCommandIndex(oldCommand);

            if(index == -1)
            {
                txt_results.Text = oldCommand + " is a invalid command name";
                return;
            }

            // The new name is not checked against the others. A duplicate makes GetCommandIndex
            // return whichever matching command comes first in the file.
            _ini.SetCommand(newCommand, index);

            txt_results.Text = oldCommand + " command changed to "+newCommand;
        }
        #endregion

        
        /// <summary>
        /// Metodo para converter a string e retirar os dados necessarios.
        /// </summary>
        /// <param name="data">string a ser convertida</param>
        /// <returns>retorn a lista com os dados necessarios, ou null se a string for invalida</returns>
        private List<String> GetData(String data)
        {
            List<String> list = new List<string>();

            // Requires this shape: "!" then a name of at least one character, "*", fields, and a
            // closing "#" with at least one character between the last "*" and "#". For example,
            // "!FH*docs*pass#" gives [FH, docs, pass].
            if (String.IsNullOrEmpty(data) || data[0] != '!' || data.IndexOf("*") == -1 || data[data.Length-1] != '#' || data.IndexOf("*") < 2 || data.Length - 1 - data.LastIndexOf("*") < 2)
                return null;

            data = data.Substring(1);

            // The first field is the command name, from after "!" up to the first "*".
            list.Add(data.Substring(0, data.IndexOf("*")));
                
            data = data.Substring(data.IndexOf("*") + 1);

            int index;

            while (true)
            {
                index = data.IndexOf("*");
                // The last field ends at "#". Since the string ends with "#", index then points at
                // its final character.
                if (index == -1)
                    index= data.IndexOf("#");

                list.Add(data.Substring(0, index));

                // Stops once the "#" has been used. Empty middle fields ("a**b") are kept as empty
                // strings.
                if(index == data.Length - 1)
                    break;

                index = index +1;
                data = data.Substring(index);
            }

            return list;
        }
    }
}
