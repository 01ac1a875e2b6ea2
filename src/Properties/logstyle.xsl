<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" />
  <xsl:template match="/log">
    <html>
      <head>
        <title><xsl:value-of select="@application" /> log</title>
        <style>
          body { font-family: Tahoma, sans-serif; font-size: 10pt; }
          td { padding: 2px 6px; vertical-align: top; }
          .Error { color: #b00000; }
          .Warning { color: #a06000; }
          .status { font-weight: bold; margin-top: 8px; }
        </style>
      </head>
      <body>
        <h3><xsl:value-of select="@application" /> <xsl:value-of select="@version" /> on <xsl:value-of select="@machine" /></h3>
        <p>Started <xsl:value-of select="@started" />, finished <xsl:value-of select="@finished" /></p>
        <table>
          <xsl:for-each select="entry|separator">
            <xsl:choose>
              <xsl:when test="self::separator">
                <tr><td colspan="3"><hr /></td></tr>
              </xsl:when>
              <xsl:otherwise>
                <tr class="{@type}">
                  <td><xsl:value-of select="@time" /></td>
                  <td><xsl:value-of select="@type" /></td>
                  <td><xsl:value-of select="." /></td>
                </tr>
              </xsl:otherwise>
            </xsl:choose>
          </xsl:for-each>
        </table>
        <div class="status"><xsl:value-of select="status" /></div>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
