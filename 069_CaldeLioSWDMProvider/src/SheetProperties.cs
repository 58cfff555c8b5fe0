using CaldeLio.SWDMProvider.Enums;
using System;

namespace CaldeLio.SWDMProvider
{
    /// <summary>
    /// Описывает параметры листа чертежа
    /// </summary>
    public class SheetProperties
    {
        /// <summary>
        /// The tolerance allows for floating point noise when a double flag is compared with 1.0.
        /// </summary>
        private const double epsilon = 1e-5;
        
        /// <summary>
        /// Стандартный размер бумаги
        /// </summary>
        public DwgPaperSize SheetPaperSize { get; private set; }

        /// <summary>
        /// Ширина листа
        /// </summary>
        public double SheetWidth { get; private set; }

        /// <summary>
        /// Высота листа
        /// </summary>
        public double SheetHeight { get; private set; }

        /// <summary>
        /// Масштаб вида 1
        /// </summary>
        public double SheetScale1 { get; private set; }

        /// <summary>
        /// Масштаб вида 2
        /// </summary>
        public double SheetScale2 { get; private set; }

        /// <summary>
        /// Метод проекций
        /// </summary>
        public bool FirstAngle { get; private set; }

        /// <summary>
        /// Стандартный размер шаблона
        /// </summary>
        public DwgTemplateSize TemplateSize { get; private set; }
        /// <summary>
        /// Необходимо ли отображать шаблон чертежа или нет
        /// </summary>
        public bool TemplateVisisble { get; private set; }

        /// <summary>
        /// Заполняет свойства чертежа 
        /// </summary>
        /// <param name="props">Массив параметров чертежа</param>
        /// <returns>true в случае успешного конвертирования</returns>
        internal bool ConvertToProperties(double[] props)
        {
            // The input must hold exactly eight values in this fixed order; any other length
            // leaves every property unchanged.
            if (props.Length != 8)
            {
                return false;
            }
            // Convert.ToInt32 rounds to the nearest integer, so 6.0 maps to A4size.
            SheetPaperSize = (DwgPaperSize)Convert.ToInt32(props[0]);
            SheetWidth = props[1];
            SheetHeight = props[2];
            SheetScale1 = props[3];
            SheetScale2 = props[4];
            // FirstAngle is true only when |props[5]| is within epsilon of 1.
            FirstAngle = (1.0 - Math.Abs(props[5])) < epsilon;
            TemplateSize = (DwgTemplateSize)Convert.ToInt32(props[6]);
            // This reads props[7]; any non-zero value gives true.
            TemplateVisisble = Convert.ToBoolean(props[7]);
            return true;
        }
    }
}
