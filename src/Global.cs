using System.Runtime.InteropServices;
using System.Text;

namespace Glukalka3
{
	/// <summary>
	/// Static bridge to the native emulate1 library. Every string handed to the native side goes
	/// through the shared buffer fn as zero-terminated UTF-8.
	/// </summary>
	class global
	{
		public static unsafe int* vmem = null;
		[DllImport("emulate1", EntryPoint = "Get_VM")]
		private static extern unsafe int* Get_VM();
		//Графика экрана, цвет в 32-битном инте
		//Методы класса View позволят его преобразовать в формат Bitmap


		public static unsafe byte* fn = null;
		[DllImport("emulate1", EntryPoint = "Get_FN")]
		private static extern unsafe byte* Get_FN();
		//Метод, позволяющий передать в C++ нулём завершённую строку имени файла из байтового массива, который прописан в соседней переменной
		//Таким образом можно легко сделать диалоговое окно выбора файла для загрузкиы
		//Вам необходимо читать файл в массив, а массив передать в переменную b всего класса. В последний байт массива
		//нужно прописать 0.
		//Гтова будет скорость загрузки, т.к. чтение с диска андроид происходит стопудово гораздо медленнее, чем памяти




		public static unsafe int* au = null;
		[DllImport("emulate1", EntryPoint = "Get_SB")]
		private static extern unsafe int* Get_SB();
		/// <summary>
		/// OnDraw steps only when pause is not 1, while the sound thread writes only when pause is
		/// 0, so keep this value to 0 or 1.
		/// </summary>
		public static int pause = 0;
		//если 1 пауза включена, эмуляция Z80 не происходит

		public static int run_emu = 0;
		//Когда pause=0,  возможно управлять скоростью эмуляции, если run_emu=1 - программа выполняется в полном ускорении через ограничения времени в 
		//15 мс, по моему опыту, позволяющий загружать почти любые программы.


		[DllImport("emulate1", EntryPoint = "init")]
		private static extern void init();
		//Метод инициализации Z80

		[DllImport("emulate1", EntryPoint = "step")]
		private static extern void step();
		//выполнение одной или более команд Z80 эмулятором.

		static public unsafe void Init()
		{
			// These pointers must be fetched before the copy below, because the copy writes
			// through fn.
			vmem = Get_VM();
			fn = Get_FN();
			au = Get_SB();

			// b must be set before Init, FOPEN or FOPENFP is called.
			for (int i = 0; i < b.Length; i++) //b - это массив читаемого файла
			{
				fn[i] = b[i];
			}
			// The terminator goes right after the copied bytes, so fn must hold b.Length + 1
			// bytes.
			fn[b.Length] = 0;
			init();
		}

		static public void Step()
		{
			step();
		}

		[DllImport("emulate1", EntryPoint = "key")]
		private static extern void key(int filename);
		static public void Key(int k)
		{
			key(k);
		}
		//метод для передачи кодов нажатых клавиш в программу

		[DllImport("emulate1", EntryPoint = "Border")]
		private static extern byte Border();
		//запрос цвета бордюра для текста и псевдографики
		static public byte GetBorder()
		{
			return Border ();
		}

		[DllImport("emulate1", EntryPoint = "F_open")]
		private static extern void F_open();
		//Обьявляется вызов файлового открывателя внутри эмулятора
		static public unsafe void FOPEN()
		{
			// This needs Init to have run first, otherwise fn is still null.
			for (int i = 0; i < b.Length; i++) //b - это массив читаемого файла
			{
				fn[i] = b[i];
			}
			fn[b.Length] = 0;
			F_open();
		}


		[DllImport("emulate1", EntryPoint = "F_open_full")]
		private static extern void F_open_full();
		//Обьявляется вызов файлового открывателя внутри эмулятора
		static public unsafe void FOPENFP()
		{
			for (int i = 0; i < b.Length; i++) //b - это массив читаемого файла
			{
				fn[i] = b[i];
			}
			fn[b.Length] = 0;
			F_open_full();
		}




		[DllImport("emulate1", EntryPoint = "save")]
		private static extern void save();
		//Сохранение образа памяти
		//Нужно чтобы в него были вписаны bios
		//И удостовериться, что в глобальный объект fn вписано расширение .z80
		static public string current_file = null;


		static public unsafe void SAVE()
		{
			// For example, "game" becomes "game.z80", which is 8 bytes with the zero at fn[8].
			string fullname = current_file + ".z80";
			// n counts UTF-8 bytes, not characters, so a Cyrillic letter takes two bytes of fn.
			byte[] fb = System.Text.Encoding.UTF8.GetBytes(fullname);
			int n = fb.Length;
			for(int i=0; i<fb.Length; i++)
			{
				fn[i] = fb[i];
			}
			fn[n] = 0;
			save();
			//последний байт всегда 0
		}

		[DllImport("emulate1", EntryPoint = "reset")]
		private static extern void reset();
		//сброс в режим ZX
		static public void RESET()
		{
			reset();
		}


		static public int dump = 0;

		[DllImport("emulate1", EntryPoint = "GetTapeTraps")]
		private static extern int GetTapeTraps();
		//мгновенная загрузка лент 0-нет, 1 - да

		static public bool GetTapeTraps_()
		{
			// Any nonzero value from the native side counts as on.
			if (GetTapeTraps() == 0)
				return false;
			else
				return true;
		}


		[DllImport("emulate1", EntryPoint = "SetTapeTraps")]
		private static extern void SetTapeTraps(int tt);

		static public void SetTapeTraps_(bool tt)
		{
			int x;
			if(tt)
			{
				x = 1;
			}
			else
			{
				x = 0;
			}
			SetTapeTraps(x);
		}


		[DllImport("emulate1", EntryPoint = "SaveSettings")]
		private static extern void SaveSettings();

		//Настройки загружаем при запуске эмулятора
		static public void SaveSettings_()
		{
			SaveSettings();
		}


		[DllImport("emulate1", EntryPoint = "GetJOY1")]
		private static extern int GetJOY1();
		//запрос, каким порядком буду мапиться клавиши Кемпстонового джойстика - с порта 0x1F
		//Если 0 - то Up-2,Down-3,Left-0,Right-1,Fire-4
		//Если 1 - то Up-3,Down-2,Left-1,Right-0,Fire-4
		//Если 2 - то Up-1,Down-0,Left-2,Right-3,Fire-4

		static public int JOY2()
		{
			return GetJOY1();
		}

		//установка конфигурации джойстика - комментарий выше в запросе
		[DllImport("emulate1", EntryPoint = "SetJOY1")]
		private static extern void SetJOY1(int type);
		static public void SetJOY2(int j)
		{
			SetJOY1(j);
		}


		[DllImport("emulate1", EntryPoint = "GetMode1")]
		private static extern int GetMode1();
		//запрос цветовой схемы программы - консоличная или пропитанная светом
		//Если 0 - то консоличная
		//Если 1 - то пропитанная светом

		static public int GetMode2()
		{
			return GetMode1();
		}

		//установка цветовой схемы программы - консоличная или пропитанная светом
		[DllImport("emulate1", EntryPoint = "SetMode1")]
		private static extern void SetMode1(int mode);
		static public void SetMode2(int m)
		{
			SetMode1(m);
		}



		[DllImport("emulate1", EntryPoint = "Get_stereo")]
		private static extern int Get_stereo();
		static public int GetStereo()
		{
			return Get_stereo();
		}


		//установка режима вывода звука - 0-моно, 1-стерео
		[DllImport("emulate1", EntryPoint = "Set_stereo")]
		private static extern void Set_stereo(int arg);
		static public void SetStereo(int a)
		{
			Set_stereo(a);
		}

		[DllImport("emulate1", EntryPoint = "Gett")]
		private static extern int Gett();

		/// <summary>
		/// This is the file name buffer that gets copied into fn.
		/// </summary>
		public static byte[] b;//сюда вы пишите читаемый файл
		//В конец запишите байт 0

		public static string s;


		//Дальше переменные для вывода звука
		public static bool fast_tape = false;


		public static bool sound = true;

		static public int GetSQT()
		{
			return Gett();
		}




		//Методы для установки и запроса домашней директории - там сохраняются все файлы на диске эмулируемого компьютера
		[DllImport("emulate1", EntryPoint = "sethomedir")]
		private static extern void sethomedir();

		static public unsafe void SetHOMEDIR(string dir)
		{
			byte[] fb = System.Text.Encoding.UTF8.GetBytes(dir);
			int n = fb.Length;
			for(int i=0; i<fb.Length; i++)
			{
				fn[i] = fb[i];
			}
			fn[n] = 0;
			
			sethomedir();
			//последний байт всегда 0
		}

		[DllImport("emulate1", EntryPoint = "gethomedir")]
		private static extern unsafe byte* gethomedir();
		static public unsafe string GetHOMEDIR()
		{
			byte* ptr = gethomedir();

			// The buffer starts at 400 bytes and doubles when full. A 450-byte name grows it to
			// 800.
			byte[] v = new byte[400];
			int i = 0;
			for(;;)
			{
				if (ptr[i] == 0) break;
				// The size is checked before the write, so v[i] never goes out of range.
				if (i == v.Length) System.Array.Resize(ref v, v.Length * 2);
				v[i] = ptr[i];
				i++;
			}
			// Only the first i bytes are decoded. The terminating zero is not copied.
			return System.Text.Encoding.UTF8.GetString(v, 0, i);
		}
		//Метод, нужный при отладке, для дампа PSG 
		[DllImport("emulate1", EntryPoint = "DumpPSG1")]
		private static extern void DumpPSG1(int begin);
		static public unsafe void DumpPSG2(string dir, int begin)
		{
			// With dir null, fn keeps whatever string was written last, and DumpPSG1 sees that
			// string.
			if(dir!=null)
			{
				byte[] fb = System.Text.Encoding.UTF8.GetBytes(dir);
				int n = fb.Length;
				for (int i = 0; i < fb.Length; i++)
				{
					fn[i] = fb[i];
				}
				fn[n] = 0;
			}
			

			DumpPSG1(begin);
		}

		public static void nmi()
		{
			NMI();
		}

		[DllImport("emulate1", EntryPoint = "NMI")]
		private static extern void NMI();








		[DllImport("emulate1", EntryPoint = "SetDisk")]
		private static extern void SetDisk(int n);

		[DllImport("emulate1", EntryPoint = "GetDisk")]
		private static extern unsafe byte* GetDisk(int n);

		public static unsafe string GetDiskB()
		{
			// GetDiskB and SetDiskB both use disk 1, so keep them matched.
			byte* ptr = GetDisk(1);

			byte[] v = new byte[400];
			int i = 0;
			for (; ; )
			{
				if (ptr[i] == 0) break;
				if (i == v.Length) System.Array.Resize(ref v, v.Length * 2);
				v[i] = ptr[i];
				i++;
			}
			return System.Text.Encoding.UTF8.GetString(v, 0, i);
		}

		public static unsafe void SetDiskB(string dir)
		{
			byte[] fb = System.Text.Encoding.UTF8.GetBytes(dir);
			int n = fb.Length;
			for (int i = 0; i < fb.Length; i++)
			{
				fn[i] = fb[i];
			}
			fn[n] = 0;

			SetDisk(1);
			//последний байт всегда 0
		}
	}
}
